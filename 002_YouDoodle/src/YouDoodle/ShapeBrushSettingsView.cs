/*
 * Edits the shape brush settings: color, width, opacity, spacing and a shape mask picked from a
 * horizontal strip of thumbnails. Masks are image assets under a "Blender" folder, found by their
 * index in a fixed file name list. The picker adds thumbnails in that same order, so a picker
 * index, the stored ShapeBrushMaskIndex and a GetMask index all mean the same mask. Thumbnails are
 * decoded once and kept in a static cache; full size masks are decoded on each request.
 * LoadFromSettings and SaveToSettings follow the other tool views, and the width slider's circle
 * previews color, opacity and the selected mask.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Settings view for shape brush settings
    /// </summary>
    public class ShapeBrushSettingsView : BaseToolSettingsView
    {
        /// <summary>
        /// The array order defines each mask's index, which is what settings store; reordering or
        /// removing entries changes which mask a saved index selects.
        /// </summary>
        private static readonly string[] maskFileNames = new string[]
        {
            "square-mask.png",
            "mask-diagonal-left-bottom.png",
            "mask-diagonal-right-bottom.png",
            "mask-diagonal-left-top.png",
            "mask-diagonal-right-top.png",
            "mask-right.png",
            "mask-left.png",
            "mask-bottom.png",
            "mask-top.png",
            "2hearts.png",
            "abstract-balls.png",
            "abstract-shape.png",
            "batman-logo.png",
            "batman.png",
            "brush-strokes.png",
            "brush-strokes2.png",
            "butterfly.png",
            "circles.png",
            "circle.png",
            "cloud.png",
            "easter-egg.png",
            "flower.png",
            "heart.png",
            "leaf.png",
            "moon.png",
            "paint.png",
            "pattern3.png",
            "rabbit.png",
            "rays.png",
            "splash.png",
            "square-pattern.png",
            "square-pattern2.png",
            "star.png",
            "waterdrops.png"
        };
        /// <summary>
        /// Keyed by asset path and static, so all instances share it; only thumbnails are put here.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> thumbnails = new Dictionary<string, Bitmap>();

        private ColorPickerScrollView colorPicker;
        private SliderWithText widthSlider;
        private SliderWithText opacitySlider;
        private SliderWithText spacingSlider;
        private ShapeMaskPickerScrollView shapePicker;

        public ShapeBrushSettingsView(Android.Content.Context context) : base(context) { Initialize(); }
        public ShapeBrushSettingsView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public ShapeBrushSettingsView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        private void Initialize()
        {
        }

        /// <summary>
        /// Number of shape masks available
        /// </summary>
        public static int MaskCount { get { return ShapeBrushSettingsView.maskFileNames.Length; } }

        /// <summary>
        /// Get a mask by index
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="full">True for full size mask, false for a thumbnail</param>
        /// <returns>Mask bitmap</returns>
        internal static Android.Graphics.Bitmap GetMask(int index, bool full)
        {
            // The index must be between 0 and MaskCount - 1, or the array access throws
            // IndexOutOfRangeException.
            string fileName = maskFileNames[index];
            // Index 0 gives "Blender/blend_thumbnail_square-mask.png" as a thumbnail and
            // "Blender/blend_square-mask.png" at full size.
            string path = "Blender" + Java.IO.File.Separator + "blend_" + (full ? string.Empty : "thumbnail_") + fileName;

            // Only thumbnails are looked up in the cache; full size masks always go on to a fresh
            // decode.
            if (!full)
            {
                Bitmap thumbnail;
                if (thumbnails.TryGetValue(path, out thumbnail))
                {
                    return thumbnail;
                }
            }
            // The asset stream is closed by the using block once decoding is done.
            using (Stream s = UIUtility.Activity.Assets.Open(path))
            {
                Bitmap bmp = BitmapFactory.DecodeStream(s);
                if (!full)
                {
                    // Later thumbnail requests for this path return this same Bitmap instance.
                    thumbnails[path] = bmp;
                }
                return bmp;
            }
        }

        private void UpdateMaskPreview()
        {
            // The preview uses the thumbnail of whichever mask is highlighted in the picker.
            widthSlider.CircleView.Mask = GetMask(shapePicker.HighlightedIndex, false);
        }

        /// <summary>
        /// Get the current mask as an alpha mask
        /// </summary>
        /// <returns>IAlphaMask</returns>
        internal static IAlphaMask GetFullMask()
        {
            // Reads the index from settings, not the picker, so it reflects the last saved choice,
            // and decodes the full size image.
            return new AlphaMaskImplementation(GetMask(Settings.Instance.ShapeBrushMaskIndex, true));
        }

        /// <summary>
        /// Load the view from settings
        /// </summary>
        public override void LoadFromSettings()
        {
            base.LoadFromSettings();
            colorPicker = UIUtility.FindViewByIdRecursive<ColorPickerScrollView>(this, Resource.Id.ShapeBrushColorPicker);
            widthSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.ShapeBrushWidthSlider);
            opacitySlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.ShapeBrushOpacitySlider);
            spacingSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.ShapeBrushSpacingSlider);
            shapePicker = UIUtility.FindViewByIdRecursive<ShapeMaskPickerScrollView>(this, Resource.Id.ShapeBrushMaskPicker);
            // Width has a floor of 3, keeps the slider's existing MaximumValue as its ceiling, and
            // starts at the stored width.
            widthSlider.SetRange(3.0f, widthSlider.MaximumValue, Settings.Instance.ShapeBrushWidth);

            // Attached before PopulateColors and the SelectedColor assignment, so any highlight
            // change those steps raise also refreshes the preview shader.
            colorPicker.HighlightedViewChanged += delegate(object sender, EventArgs e)
            {
                widthSlider.CircleView.FillShader = TextureManager.Instance.GetFullImage<BitmapShader>(colorPicker.SelectedColor);
            };
            colorPicker.PopulateColors();
            CalculatePickerRows();
            colorPicker.SelectedColor = Settings.Instance.ShapeBrushColor;

            // A stored opacity of 0.8 shows as 80 percent.
            opacitySlider.SetRange(1.0f, 100.0f, Settings.Instance.ShapeBrushOpacity * 100.0f);
            opacitySlider.CircleView.Visibility = ViewStates.Gone;
            opacitySlider.TextSuffix = "%";
            opacitySlider.RequestLayout();
            opacitySlider.ValueChanged += delegate(object sender, EventArgs e)
            {
                // Percent maps onto a byte: 100 * 2.55 = 255, 50 * 2.55 = 127 after truncation.
                widthSlider.CircleView.Opacity = (byte)(opacitySlider.Value * 2.55f);
            };
            // SetRange ran before the handler was attached, so the starting opacity is pushed to
            // the preview once by hand.
            widthSlider.CircleView.Opacity = (byte)(opacitySlider.Value * 2.55f);

            // Spacing is stored unscaled, from 0.02 to 2.0, and shown with an "x" suffix.
            spacingSlider.SetRange(0.02f, 2.0f, Settings.Instance.ShapeBrushSpacing);
            spacingSlider.CircleView.Visibility = ViewStates.Gone;
            spacingSlider.TextSuffix = "x";
            spacingSlider.RequestLayout();

            // Attached before the stored mask is highlighted, so that highlight can also set the
            // preview mask.
            shapePicker.HighlightedViewChanged += delegate(object sender, EventArgs e)
            {
                UpdateMaskPreview();
            };
            // Restores the saved mask; the index must lie within MaskCount.
            shapePicker.HighlightViewAtIndex(Settings.Instance.ShapeBrushMaskIndex);
        }

        /// <summary>
        /// Save the view to settings
        /// </summary>
        public override void SaveToSettings()
        {
            base.SaveToSettings();
            Settings.Instance.CurrentTool = DrawTool.ShapeBrush;
            Settings.Instance.ShapeBrushColor = colorPicker.SelectedColor;
            Settings.Instance.ShapeBrushWidth = widthSlider.Value;
            // Percent goes back to a fraction: 80 is stored as 0.8.
            Settings.Instance.ShapeBrushOpacity = opacitySlider.Value * 0.01f;
            Settings.Instance.ShapeBrushSpacing = spacingSlider.Value;
            // The picker index is saved as is, because picker order matches the mask list.
            Settings.Instance.ShapeBrushMaskIndex = shapePicker.HighlightedIndex;
        }

        private void CalculatePickerRows()
        {
            // Applies the base helper to both pickers, each with its own fixed arguments.
            CalculatePickerRows(colorPicker, 0, 450);
            CalculatePickerRows(shapePicker, 2, 0);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // Postponed 50 ms on the UI thread so row counts are worked out after the resize, not
            // inside the size callback.
            UIUtility.RunOnUIThreadWithDelay(50, () => CalculatePickerRows());
        }
    }

    /// <summary>
    /// Shape mask picker
    /// </summary>
    public class ShapeMaskPickerScrollView : PickerScrollViewHorizontal
    {
        public ShapeMaskPickerScrollView(Android.Content.Context context) : base(context) { Initialize(); }
        public ShapeMaskPickerScrollView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public ShapeMaskPickerScrollView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        /// <summary>
        /// Adds one thumbnail per mask in array order, so picker index equals mask index; this also
        /// fills the shared thumbnail cache.
        /// </summary>
        private void Initialize()
        {
            for (int i = 0; i < ShapeBrushSettingsView.MaskCount; i++)
            {
                ImageView image = new ImageView(Context);
                Bitmap bmp = ShapeBrushSettingsView.GetMask(i, false);
                image.SetImageBitmap(bmp);
                AddPickableView(image);
            }
            this.SetBackgroundColor(Android.Graphics.Color.DarkGray);
        }
    }
}
