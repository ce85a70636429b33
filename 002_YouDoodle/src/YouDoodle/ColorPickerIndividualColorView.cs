/*
 * Draws one color as a filled circle, as a file-backed thumbnail clipped to a circle, or as a
 * cancel icon for a fully transparent color, each with a black outline. Views are pooled in a
 * static list through GetOrCreate and PutBackToCache. Decoded thumbnails are shared across views
 * in a static LRU cache keyed by file name. Setting Color starts an asynchronous thumbnail load
 * when the color names a custom file, and the loaded bitmap is dropped if the view has been given
 * another color in the meantime.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Java.IO;
using Java.Lang;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// View for individual colors
    /// </summary>
    public class ColorPickerIndividualColorView : View
    {

        private Android.Graphics.Bitmap thumbnail;
        private SelectedColor? color;
        private bool loadingBitmap;

        /// <summary>
        /// One paint is shared by all cells, so each drawing branch sets the color and style it
        /// needs.
        /// </summary>
        private static readonly Paint colorPaint = new Paint(PaintFlags.AntiAlias);
        /// <summary>
        /// Least-recently-used thumbnails are evicted once their total ByteCount passes 8 MB.
        /// </summary>
        private static readonly BitmapCache thumbnailCache = new BitmapCache(1024 * 1024 * 8); // cache 8 MB of thumbnails
        /// <summary>
        /// Pool of spare cells; GetOrCreate takes from the end, so the last cell returned is the
        /// first reused.
        /// </summary>
        private static readonly List<ColorPickerIndividualColorView> cache = new List<ColorPickerIndividualColorView>();

        internal static ColorPickerIndividualColorView GetOrCreate(Context context)
        {
            if (cache.Count == 0)
            {
                return new ColorPickerIndividualColorView(context);
            }
            ColorPickerIndividualColorView v = cache[cache.Count - 1];
            cache.RemoveAt(cache.Count - 1);
            // Made visible on reuse, whatever state it was pooled in.
            v.Visibility = ViewStates.Visible;
            return v;
        }

        internal static void PutBackToCache(ColorPickerIndividualColorView v)
        {
            // Clearing color means the next Color assignment always counts as a change and
            // triggers a redraw.
            v.color = null;
            v.thumbnail = null;
            (v.Parent as ViewGroup)?.RemoveView(v);
            cache.Add(v);
        }

        public ColorPickerIndividualColorView(Context context) : base(context) { Initialize(); }
		public ColorPickerIndividualColorView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
		public ColorPickerIndividualColorView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        private void Initialize()
        {
            SetBackgroundColor(Android.Graphics.Color.Transparent);
        }

        /// <summary>
        /// Selected color used to fill the view
        /// </summary>
        public SelectedColor Color
        {
            // Returns an empty SelectedColor when none is set, as for a pooled cell.
            get { return (color == null ? new SelectedColor { } : color.Value); }
            set
            {
                // Assigning the same color again does nothing, which keeps any thumbnail already
                // shown.
                if (color == null || color.Value != value)
                {
                    color = value;
                    thumbnail = null;
                    // Clears loading state left from a previous color before starting over.
                    loadingBitmap = false;
                    if (string.IsNullOrWhiteSpace(color.Value.CustomFileName))
                    {
                        this.Invalidate();
                    }
                    else
                    {
                        LoadThumbnailAsync(color.Value.CustomFileName);
                    }
                }
            }
        }

        private async void LoadThumbnailAsync(string hash)
        {
            // The file name is the cache key.
            Bitmap cacheBitmap = thumbnailCache.Get(hash) as Bitmap;
            if (cacheBitmap == null)
            {
                // Marks the cell as loading, so OnDraw paints it transparent until the decode
                // finishes.
                loadingBitmap = true;
                this.Invalidate();
                Bitmap b = await BitmapFactory.DecodeFileAsync(ColorPickerSettings.GetThumbnailPath(hash));
                // The cell may have been recycled or given another color while decoding; the
                // result is then discarded without touching the new state.
                if (color?.CustomFileName != hash)
                {
                    return;
                }
                loadingBitmap = false;
                // A failed decode leaves thumbnail null, so OnDraw falls back to the plain color
                // circle.
                if (b != null && b.Handle != IntPtr.Zero)
                {
                    thumbnailCache.Put(hash, b);
                    this.thumbnail = b;
                }
            }
            else
            {
                loadingBitmap = false;
                thumbnail = cacheBitmap;
            }
            this.Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Radius and center come from the width only, and centerX also serves as the y center:
            // a 72-pixel cell gives a circle of radius 32.4 centered at 36,36.
            float radius = this.Width * 0.45f;
            float centerX = this.Width * 0.5f;
            SelectedColor c = Color;
            if (loadingBitmap)
            {
                colorPaint.Color = Android.Graphics.Color.Transparent;
                canvas.DrawRect(new Rect(0, 0, Width, Height), colorPaint);
            }
            else if (c.Color.Alpha == 0)
            {
                // transparent
                int outerMargin = (int)(this.Width * 0.05f);
                // Uses a 5 percent inset for the cancel icon: 72 pixels gives a margin of 3 and a
                // rect from 3 to 69.
                Rect cancelRect = new Rect(outerMargin, outerMargin, this.Width - outerMargin, this.Height - outerMargin);
                Android.Graphics.Path p = new Android.Graphics.Path();
                p.AddCircle(centerX, centerX, radius, Android.Graphics.Path.Direction.Cw);
                canvas.Save();
                canvas.ClipPath(p);
                canvas.DrawBitmap(BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.cancel), null, cancelRect, colorPaint);
                canvas.Restore();
            }
            else
            {
                Bitmap b = thumbnail;
                if (b == null)
                {
                    colorPaint.SetStyle(Paint.Style.Fill);
                    Android.Graphics.Color androidColor = new Android.Graphics.Color(c.Color.Red, c.Color.Green, c.Color.Blue, c.Color.Alpha);
                    colorPaint.Color = androidColor;
                    canvas.DrawCircle(centerX, centerX, radius, colorPaint);
                }
                else
                {
                    Android.Graphics.Path p = new Android.Graphics.Path();
                    p.AddCircle(centerX, centerX, radius, Android.Graphics.Path.Direction.Cw);
                    colorPaint.Color = Android.Graphics.Color.White;
                    canvas.Save();
                    canvas.ClipPath(p);
                    // Stretches the whole bitmap over the cell, then the clip trims it to the
                    // circle.
                    canvas.DrawBitmap(b, new Rect(0, 0, b.Width, b.Height), new Rect(0, 0, this.Width, this.Height), colorPaint);
                    canvas.Restore();
                }
            }
            // The outline is drawn over every branch and leaves the shared paint in stroke style.
            colorPaint.SetStyle(Paint.Style.Stroke);
            colorPaint.StrokeWidth = 2.0f;
            colorPaint.Color = Android.Graphics.Color.Black;
            canvas.DrawCircle(centerX, centerX, radius, colorPaint);
        }

        static ColorPickerIndividualColorView()
        {
            // SrcOver blends each drawing over whatever is already on the canvas.
            colorPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcOver));
        }

        class BitmapCache : LruCache
        {
            protected override int SizeOf(Java.Lang.Object key, Java.Lang.Object value)
            {
                // Sizes entries in bytes, so the cache limit counts bitmap memory rather than the
                // number of entries.
                return (value as Bitmap).ByteCount;
            }

            public BitmapCache(int maxSize) : base(maxSize) { }
        }
    }
}
