/*
 * Wraps an Android bitmap as a project layer shown through a BitmapTextureView child view. The
 * Bitmap property is the one store: setting it hands the bitmap to the texture view and schedules
 * a UI-thread size update. Resize and crop replace the bitmap through that setter. ToProjectLayer
 * exports the locked pixel memory into an ImageLayer, whose ImageDataFree callback unlocks it
 * again.
 */
using Android.Content;
using Android.Graphics;

using DigitalRubyShared.YouDoodle;


namespace com.digitalruby.youdoodle
{
    public class AndroidImageLayer : AndroidProjectLayer
    {
        private BitmapTextureView textureView;
        private readonly static Paint copyPaint;

        static AndroidImageLayer()
        {
            // Src mode writes source pixels straight over the target instead of blending, so the
            // copy keeps the source's exact alpha; FilterBitmap smooths any scaling.
            copyPaint = new Paint(PaintFlags.FilterBitmap);
            copyPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Src));
        }

        private void UpdateSize(int width, int height)
        {
            // A zero delay still queues the work on the UI thread, so view bounds and layout
            // parameters are only changed there.
            UIUtility.RunOnUIThreadWithDelay(0, () =>
            {
                textureView.Left = textureView.Top = this.Top = this.Left = 0;
                textureView.Right = this.Right = Bitmap.Width;
                textureView.Bottom = this.Bottom = Bitmap.Height;
                textureView.LayoutParameters.Width = width;
                textureView.LayoutParameters.Height = height;
            });
        }

        public AndroidImageLayer(string uniqueId, Bitmap bitmap, bool copyBitmap, Context context) : base(uniqueId, bitmap.Width, bitmap.Height, context)
        {
            // create a copy, since we will be using it as our make my own bitmap
            Bitmap other = (copyBitmap ? Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888) : bitmap);
            Canvas c = new Canvas(other);
            c.DrawBitmap(bitmap, 0.0f, 0.0f, AndroidImageLayer.copyPaint);
            textureView = new BitmapTextureView(context);
            AddView(textureView);
            Bitmap = other;
        }

        public static void SetBitmapForProjectLayer(Bitmap bitmap, ImageLayer l)
        {
            // The pixels stay locked until the exported layer's ImageDataFree runs, so whoever
            // consumes ImageData must call it when done.
            var bitmapPointer = bitmap.LockPixels();
            var bitmapByteCount = bitmap.ByteCount;
            l.ImageData = bitmapPointer;
            l.ImageDataLength = bitmapByteCount;
            l.ImageDataFree = () =>
            {
                bitmap.UnlockPixels();
            };
        }

        public override Layer ToProjectLayer()
        {
            ImageLayer imageLayer = new ImageLayer();
            SetBitmapForProjectLayer(this.Bitmap, imageLayer);
            PopulateProjectLayer(imageLayer);
            return imageLayer;
        }

        public override void RenderTo(Canvas c, bool scale)
        {
            // Stretches the whole bitmap onto the whole canvas, ignoring aspect ratio: a 100x50
            // layer on a 200x200 canvas is doubled in width and quadrupled in height.
            if (scale)
            {
                Rect own = new Rect(0, 0, this.Width, this.Height);
                Rect other = new Rect(0, 0, c.Width, c.Height);
                c.DrawBitmap(this.Bitmap, own, other, null);
            }
            else
            {
                c.DrawBitmap(this.Bitmap, 0.0f, 0.0f, null);
            }
        }

        public override void ResizeTo(int width, int height)
        {
            // Passing true gives filtered scaling; the bitmap is replaced before the base class
            // updates its own size.
            this.Bitmap = Bitmap.CreateScaledBitmap(this.Bitmap, width, height, true);
            base.ResizeTo(width, height);
        }

        public override void CropTo(RectF rect, int rotateDegrees, bool flipHorizontal, bool flipVertical)
        {
            base.CropTo(rect, rotateDegrees, flipHorizontal, flipVertical);
            this.Bitmap = CropView.CropBitmap(this.Bitmap, rect, rotateDegrees, flipHorizontal, flipVertical, 1.0f, 1.0f);
        }

        public Bitmap Bitmap
        {
            get
            {
                return textureView.Bitmap;
            }

            set
            {
                textureView.Bitmap = value;
                // A null bitmap clears the view but leaves the previous size in place.
                if (value != null)
                {
                    this.UpdateSize(value.Width, value.Height);
                }
            }
        }
    }
}
