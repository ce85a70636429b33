/*
 * Shows one bitmap on a TextureView surface by locking the surface canvas and drawing the bitmap
 * stretched to the view's current size. Setting Bitmap stores it and schedules a redraw 20 ms
 * later on the UI thread. The surface-available callback also redraws, so a bitmap assigned before
 * the surface exists still appears once it is created. Each redraw also sizes the layout
 * parameters to the bitmap's pixel size.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Renders a bitmap in the layout
    /// </summary>
    public class BitmapTextureView : TextureView, TextureView.ISurfaceTextureListener
    {
        /// <summary>
        /// Filtering smooths the bitmap when the destination rectangle differs in size from the
        /// bitmap.
        /// </summary>
        private readonly Paint bitmapPaint = new Paint(PaintFlags.AntiAlias | PaintFlags.FilterBitmap);
        private Bitmap bitmap;

        void RefreshBitmap()
        {
            // Layout parameters are null until the view has a parent. RequestLayout only schedules
            // a layout pass, so the Width and Height read below can still be the previous size
            // during this call.
            if (LayoutParameters != null && bitmap != null)
            {
                LayoutParameters.Width = bitmap.Width;
                LayoutParameters.Height = bitmap.Height;
                RequestLayout();
            }
            // Local copy so the null check and the draw use the same reference.
            Bitmap b = bitmap;
            if (b == null)
            {
                return;
            }
            try
            {
                // LockCanvas returns null while the surface is unavailable; nothing is drawn then,
                // and the surface-available callback redraws later.
                Canvas canvas = LockCanvas(null);
                if (canvas != null)
                {
                    global::Android.Graphics.Rect sourceRect = new global::Android.Graphics.Rect(0, 0, b.Width, b.Height);
                    global::Android.Graphics.Rect destRect = new global::Android.Graphics.Rect(0, 0, Width, Height);
                    canvas.DrawBitmap(b, sourceRect, destRect, bitmapPaint);
                    UnlockCanvasAndPost(canvas);
                }
            }
            catch (Exception ex)
            {
                // Drawing errors are logged and not passed on to the caller.
                DigitalRubyShared.Logger.WriteLine(string.Format("Error refreshing bitmap on image layer: {0}", ex));
            }
        }

        void Initialize()
        {
            // Non-opaque, so transparent bitmap pixels let whatever is behind the view show
            // through.
            SetOpaque(false);
            SurfaceTextureListener = this;
        }

        public BitmapTextureView(Context context) : base(context) { Initialize(); }
        public BitmapTextureView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public BitmapTextureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        #region ISurfaceTextureListener

        void TextureView.ISurfaceTextureListener.OnSurfaceTextureAvailable(Android.Graphics.SurfaceTexture surface, int width, int height)
        {
            RefreshBitmap();
        }

        bool TextureView.ISurfaceTextureListener.OnSurfaceTextureDestroyed(Android.Graphics.SurfaceTexture surface)
        {
            // Returning true lets the framework release the surface texture itself.
            return true;
        }

        void TextureView.ISurfaceTextureListener.OnSurfaceTextureSizeChanged(Android.Graphics.SurfaceTexture surface, int width, int height) { }

        void TextureView.ISurfaceTextureListener.OnSurfaceTextureUpdated(Android.Graphics.SurfaceTexture surface) { }

        #endregion

        public Bitmap Bitmap
        {
            get
            {
                return bitmap;
            }
            set
            {
                // Reference comparison: assigning the same bitmap again does not schedule a
                // redraw.
                if (value != bitmap)
                {
                    bitmap = value;
                    UIUtility.RunOnUIThreadWithDelay(20, () => { RefreshBitmap(); });
                }
            }
        }
    }
}
