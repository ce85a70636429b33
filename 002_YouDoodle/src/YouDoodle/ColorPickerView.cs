/*
 * Composite color picker that inflates the colorpicker layout into itself. It shows a
 * current-color view and a standard palette, plus buttons that push secondary choosers (favorites,
 * recents, hue, wheel) as views through UIUtility, and a button to import an image as a textured
 * color. The Color property lives in the current-color view, and each real change redraws the
 * recent button's image as a swatch of that color. The chooser views are created once in
 * Initialize and reused. Each chooser receives the current color when shown and writes its color
 * back when dismissed without cancel. Cleanup records the final color as recent unless cancelled,
 * saves ColorPickerSettings and disposes the standard palette.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Media;
using Android.Support.V4.View;
using Android.Text;

using System.Security.Cryptography;

using Java.Net;
using Java.IO;
using Java.Security;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Color picker
    /// </summary>
    [DigitalRubyShared.Preserve]
    public class ColorPickerView : RelativeLayout
    {
        private ColorPickerIndividualColorView currentColor;
        private ColorPickerStandardColors mainColors;
        private ColorPickerFavoritesView favorites;
        private ColorPickerRecentView recents;
        private ColorPickerHueView hue;
        private ColorPickerWheelView wheel;
        /// <summary>
        /// Set when a favorite is added, so the favorites chooser reloads its list the next time it
        /// is shown rather than on every show.
        /// </summary>
        bool favoritesDirty;

        private ImageButton addToFavoritesButton;
        private ImageButton favoritesButton;
        private ImageButton recentButton;
        private ImageButton hueButton;
        private ImageButton wheelButton;
        private ImageButton importButton;

        /// <summary>
        /// Max width and height for images the user sends in
        /// </summary>
        public int MaxSize { get; set; } = 1024;

        public ColorPickerView(Context context) : base(context) { Initialize(); }
        public ColorPickerView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
		public ColorPickerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        void ShowColorChooser(IColorChooser chooser)
        {
            // Each chooser must also be a View, because it is cast here to be pushed and popped.
            View chooserView = (View)chooser;
            // The dismiss callback is reassigned on every show. A cancelled dismissal only pops
            // the view and leaves Color unchanged.
            chooser.Dismissed = (v, cancel) =>
            {
                if (!cancel)
                {
                    Color = chooser.Color;
                }
                UIUtility.PopView(chooserView);
            };
            // The chooser gets the current color before it is pushed, so it opens on the existing
            // selection.
            chooser.Color = currentColor.Color;
            if (favoritesDirty && chooser == favorites)
            {
                favoritesDirty = false;
                favorites.ReloadColors();
            }
            UIUtility.PushView(chooserView);
        }

        void ShowColorChooserOnButtonClick(ImageButton button, IColorChooser chooser)
        {
            button.Click += (sender, e) => { ShowColorChooser(chooser); };
        }

        private void CreateRecentColorImage()
        {
            DigitalRubyShared.Color c = currentColor.Color.Color;
            // Builds a circular swatch 44 points across, converted to pixels, and clips all
            // drawing to a circle of radius half that size.
            float pixelSize = UIUtility.PointsToPixels(44.0f);
            float pixelSize2 = pixelSize * 0.5f;
            Bitmap b = Bitmap.CreateBitmap((int)pixelSize, (int)pixelSize, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(b);
            Android.Graphics.Path p = new Android.Graphics.Path();
            // A fully transparent color is drawn with alpha and red set to 255 while green and
            // blue stay as they are, so a clear selection still shows a visible swatch.
            if (c.Alpha == 0)
            {
                c.Alpha = c.Red = 255;
            }
            p.AddCircle(pixelSize2, pixelSize2, pixelSize2, Android.Graphics.Path.Direction.Cw);
            canvas.ClipPath(p);
            if (string.IsNullOrWhiteSpace(currentColor.Color.CustomFileName))
            {
                canvas.DrawColor(new Android.Graphics.Color(c.Red, c.Green, c.Blue, c.Alpha));
            }
            else
            {
                // For an image color, the stored thumbnail is drawn unscaled from the top-left and
                // cut by the circular clip. Imports write these thumbnails at 88 by 88 pixels.
                Bitmap b2 = BitmapFactory.DecodeFile(ColorPickerSettings.GetThumbnailPath(currentColor.Color.CustomFileName));
                canvas.DrawBitmap(b2, 0.0f, 0.0f, null);
            }
            recentButton.SetImageBitmap(b);
        }

        private void OnColorChanged()
        {
            CreateRecentColorImage();
        }

        private void HandleImport(Bitmap b)
        {
            // A null bitmap, such as an import with no result, is ignored.
            if (b == null)
            {
                return;
            }
            MemoryStream imageStream = new MemoryStream();
            // The image is resized with MaxSize (1024 by default) as the limit and encoded as WebP
            // at quality 100 into memory.
            Bitmap sourceBitmap = CropView.ResizeBitmap(b, MaxSize, true);
            sourceBitmap.Compress(Bitmap.CompressFormat.Webp, 100, imageStream);
            var md5 = MD5.Create();
            // The hash covers only the first Length bytes, because GetBuffer can return a larger
            // buffer than the data written. BitConverter output with dashes removed gives 32
            // uppercase hex digits, which name the stored file. Importing the same encoded image
            // again therefore reuses the existing file and thumbnail instead of writing
            // duplicates.
            byte[] hash = md5.ComputeHash(imageStream.GetBuffer(), 0, (int)imageStream.Length);
            string hashString = BitConverter.ToString(hash).Replace("-", string.Empty);
            string fullPath = ColorPickerSettings.GetFullPath(hashString);
            if (!FileUtility.FileExists(fullPath))
            {
                using (Stream stream = FileUtility.CreateFile(fullPath))
                {
                    imageStream.Position = 0;
                    imageStream.WriteTo(stream);
                }
                // The thumbnail is an 88 by 88 JPEG at quality 90, written only together with a
                // new full-size file.
                Bitmap thumbnailBitmap = Bitmap.CreateScaledBitmap(sourceBitmap, 88, 88, false);
                using (Stream thumbnailStream = FileUtility.CreateFile(ColorPickerSettings.GetThumbnailPath(hashString)))
                {
                    thumbnailBitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, thumbnailStream);
                }
            }
            // An imported color is stored as opaque white with the hash as CustomFileName. A
            // non-blank file name is what makes the swatch code draw the thumbnail instead of a
            // solid color.
            Color = new SelectedColor { Color = new DigitalRubyShared.Color(255, 255, 255, 255), CustomFileName = hashString };
        }

        private void HandleImport()
        {
            // Requests a photo through IntentController with solid colors disallowed, using the
            // Activity property as the launching activity. Only the first returned bitmap is used.
            ImportProperties properties = new ImportProperties { Code = IntentController.CodeSelectPhotoColor };
            properties.Activity = this.Activity;
            properties.AllowSolidColor = false;
            properties.ImportAction = (result) => HandleImport(result.Bitmaps.FirstOrDefault());
            IntentController.Instance.ImportPhoto(properties);
        }

        private void Initialize()
        {
            // The layout is inflated into this view itself, so the lookups below search its own
            // children recursively.
            Inflate(Context, Resource.Layout.colorpicker, this);

            mainColors = UIUtility.FindViewByIdRecursive<ColorPickerStandardColors>(this, Resource.Id.colorPickerMainStandardColors);
            currentColor = UIUtility.FindViewByIdRecursive<ColorPickerIndividualColorView>(this, Resource.Id.colorPickerMainCurrentColorView);
            addToFavoritesButton = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.colorPickerMainAddFavorite);
            favoritesButton = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.colorPickerMainFavoritesButton);
            recentButton = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.colorPickerMainLastButton);
            hueButton = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.colorPickerMainHueButton);
            wheelButton = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.colorPickerMainWheelButton);
            importButton = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.colorPickerMainImportButton);

            TextView customColorsLabel = UIUtility.FindViewByIdRecursive<TextView>(this, Resource.Id.modalContentTitle);
            customColorsLabel.Text = Context.Resources.GetString(Resource.String.colorPickerCustomColors);
            // A palette pick goes through the Color setter, so the recent button's swatch is
            // redrawn as well.
            mainColors.ColorSelected = (g, v) => this.Color = v.Color;
            addToFavoritesButton.Click += (sender, e) =>
            {
                ColorPickerSettings.Instance.AddFavoriteColor(new ColorPickerColor(currentColor.Color));
                Toast t = Toast.MakeText(Context, Resource.String.colorPickerAddImportSuccess, ToastLength.Short);
				t.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal, 0, 0);
				t.Show();
				favoritesDirty = true;
            };
            importButton.Click += (sender, e) => { HandleImport(); };

            // The choosers are kept in fields, and ShowColorChooser compares against the favorites
            // field to decide whether its list needs reloading.
            ShowColorChooserOnButtonClick(favoritesButton, favorites = new ColorPickerFavoritesView(Context));
            ShowColorChooserOnButtonClick(recentButton, recents = new ColorPickerRecentView(Context));
            ShowColorChooserOnButtonClick(hueButton, hue = new ColorPickerHueView(Context));
            ShowColorChooserOnButtonClick(wheelButton, wheel = new ColorPickerWheelView(Context));
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        /// <param name="cancel">True if cancelled, false if okay.</param>
        public void Cleanup(bool cancel)
        {
            // Only a confirmed color is added to recents, but settings are saved either way,
            // including any favorites added during this session.
            if (!cancel)
            {
                ColorPickerSettings.Instance.AddRecentColor(new ColorPickerColor(this.Color));
            }
            ColorPickerSettings.Instance.Save();
            this.mainColors.Dispose();
        }

        public SelectedColor Color
        {
            get { return currentColor.Color; }
            // Only a value that differs under SelectedColor's != triggers OnColorChanged, so
            // assigning the same color does not redraw the swatch.
            set { if (currentColor.Color != value) { currentColor.Color = value; OnColorChanged(); } }
        }

        /// <summary>
        /// Specify whether import is allowed
        /// </summary>
        public bool AllowImport
        {
            get { return importButton.Visibility == ViewStates.Visible; }
            // Gone removes the import button from the layout entirely instead of just hiding it,
            // and the getter reports it as allowed only while it is visible.
            set { importButton.Visibility = (value ? ViewStates.Visible : ViewStates.Gone); }
        }

        /// <summary>
        /// Activity to allow launching other activities, for things like importing images
        /// </summary>
        public Activity Activity { get; set; }
    }
}
