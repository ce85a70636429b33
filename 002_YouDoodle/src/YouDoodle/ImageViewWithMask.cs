using Android.Content;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Draws a photo clipped to a mask, applying its own translation, rotation and scale to the
    /// photo only. The overridden transform properties store values in fields instead of moving the
    /// view. With hardware acceleration it composites in place: the mask is drawn with DstOut, then
    /// the photo with DstOver behind what remains. In software it renders the transformed photo
    /// onto an opaque black temporary bitmap and paints the Alpha8 mask with a shader of that
    /// bitmap, so the mask's alpha shapes the photo. Nothing is drawn unless both Bitmap and Mask
    /// are set.
    /// </summary>
    public class ImageViewWithMask : View
    {
        /// <summary>
        /// One paint serves both hardware steps; its transfer mode is switched between the mask
        /// draw and the photo draw.
        /// </summary>
        private readonly Paint maskPaint = new Paint(PaintFlags.FilterBitmap | PaintFlags.AntiAlias);
        /// <summary>
        /// Carries the shader that colors the Alpha8 mask in the software path.
        /// </summary>
        private readonly Paint softwarePaint = new Paint(PaintFlags.FilterBitmap | PaintFlags.AntiAlias);

        private Bitmap bitmap;
        private Bitmap mask;
        private float translationX;
        private float translationY;
        private float rotationZ;
        private float scaleX = 1.0f;
        private float scaleY = 1.0f;
        private readonly Rect sourceRect = new Rect();
        private readonly Rect destRect = new Rect();
        private readonly PorterDuffXfermode maskModeHardware = new PorterDuffXfermode(PorterDuff.Mode.DstOut);
        private readonly PorterDuffXfermode imageModeHardware = new PorterDuffXfermode(PorterDuff.Mode.DstOver);

        public Bitmap Bitmap
        {
            get { return bitmap; }
            set
            {
                if (value != bitmap)
                {
                    bitmap = value;
                    Invalidate();
                }
            }
        }

        public Bitmap Mask
        {
            get { return mask; }
            set
            {
                if (value != mask)
                {
                    mask = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// These overrides do not call the base, so the view itself stays in place and the values
        /// only move the photo inside DrawBitmap.
        /// </summary>
        public override float TranslationX
        {
            get { return translationX; }
            set { translationX = value; Invalidate(); }
        }

        public override float TranslationY
        {
            get { return translationY; }
            set { translationY = value; Invalidate(); }
        }

        public override float Rotation
        {
            get { return rotationZ; }
            set { rotationZ = value; Invalidate(); }
        }

        public override float ScaleX
        {
            get { return scaleX; }
            set { scaleX = value; Invalidate(); }
        }

        public override float ScaleY
        {
            get { return scaleY; }
            set { scaleY = value; Invalidate(); }
        }

        void Initialize()
        {
            SetBackgroundColor(Color.Transparent);
        }

        private void DrawBitmap(Canvas canvas, PorterDuffXfermode maskMode, PorterDuffXfermode imageMode)
        {
            if (maskMode != null)
            {
                // DstOut keeps existing pixels only where the mask is transparent and clears them
                // in proportion to the mask's alpha.
                maskPaint.SetXfermode(maskMode);
                canvas.DrawBitmap(mask, 0.0f, 0.0f, maskPaint);
            }

            // build our transformation matrix
            canvas.Save();
            // Order matters: offset, move the origin to the view center, rotate and scale, then
            // move back, so that rotation and scale pivot on the center. A 200×100 view pivots at
            // (100, 50).
            canvas.Translate(translationX, translationY);
            canvas.Translate(Width * 0.5f, Height * 0.5f);
            canvas.Rotate(rotationZ);
            canvas.Scale(scaleX, scaleY);
            canvas.Translate(Width * -0.5f, Height * -0.5f);

            // draw within the mask
            maskPaint.SetXfermode(imageMode);
            float bitmapWidth = bitmap.Width;
            float bitmapHeight = bitmap.Height;
            // The destination comes from the bitmap's and the view's sizes, truncated to whole
            // pixels for destRect.
            RectangleF fitRect = CropView.FitRect(bitmapWidth, bitmapHeight, Width, Height);
            sourceRect.Set(0, 0, bitmap.Width, bitmap.Height);
            destRect.Set((int)fitRect.Left, (int)fitRect.Top, (int)fitRect.Right, (int)fitRect.Bottom);
            canvas.DrawBitmap(bitmap, sourceRect, destRect, maskPaint);

            // restore canvas
            canvas.Restore();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            if (bitmap != null && mask != null)
            {
                if (canvas.IsHardwareAccelerated)
                {
                    // Both steps draw straight into the view's canvas.
                    DrawBitmap(canvas, maskModeHardware, imageModeHardware);
                }
                else
                {
                    // A new mask-sized bitmap is allocated on every software draw.
                    Bitmap temp = Bitmap.CreateBitmap(mask.Width, mask.Height, Bitmap.Config.Argb8888);
                    Canvas tempCanvas = new Canvas(temp);
                    // The opaque fill means areas the photo does not cover come out black instead
                    // of transparent.
                    tempCanvas.DrawColor(Color.Black); // fill with opaque black
                    DrawBitmap(tempCanvas, null, null);
                    softwarePaint.SetShader(new BitmapShader(temp, Shader.TileMode.Clamp, Shader.TileMode.Clamp));
                    // An Alpha8 bitmap is drawn in the paint's shader colors, so every mask pixel
                    // takes the photo pixel at the same position, scaled by the mask's alpha.
                    canvas.DrawBitmap(mask, 0.0f, 0.0f, softwarePaint);
                }
            }
        }

        public ImageViewWithMask(Context context) : base(context) { Initialize(); }
        public ImageViewWithMask(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public ImageViewWithMask(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }
    }
}
