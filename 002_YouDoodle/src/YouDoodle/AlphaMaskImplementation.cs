/*
 * Wraps an alpha-only Android bitmap so shared drawing code can use it as a mask through
 * IAlphaMask. Both constructors end with an Alpha8 bitmap, either newly allocated or taken from a
 * given image. Callers reach the raw pixels by pairing LockBytes with UnlockBytes, and
 * FillWithCircularMask redraws the whole bitmap as a round mask with a soft edge.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

using Java.Nio;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class AlphaMaskImplementation : IAlphaMask
    {
        public AlphaMaskImplementation(int width, int height)
        {
            bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Alpha8);
        }

        public AlphaMaskImplementation(Android.Graphics.Bitmap bitmap)
        {
            if (bitmap.GetConfig() != Bitmap.Config.Alpha8)
            {
                // Any other config is converted, so the stored bitmap holds one alpha byte per
                // pixel.
                bitmap = bitmap.ExtractAlpha();
            }
            this.bitmap = bitmap;
        }

        public IntPtr LockBytes()
        {
            return this.bitmap.LockPixels();
        }

        public void UnlockBytes()
        {
            this.bitmap.UnlockPixels();
        }

        public void FillWithCircularMask(float softness)
        {
            Path path = new Path();
            path.SetFillType(Path.FillType.EvenOdd);
            float radius = this.Width * 0.5f;
            path.AddCircle(radius, radius, radius, Path.Direction.Ccw);
            // Softness is the share of the radius that fades; e.g. width 100 and softness 0.2 give
            // startsAt 40 and endsAt 50, while softness under 0.01 leaves a single opaque circle.
            int startsAt = (softness < 0.01f ? (int)radius : (int)Math.Ceiling((1.0f - softness) * radius));
            int endsAt = (int)Math.Ceiling(radius);
            float deltaPerc = Math.Min(1.0f, Math.Max(0.008f, 1.0f / (endsAt - startsAt + 1)));
            float scalePerc = 1.0f / (2.0f * endsAt);
            float scale;
            Paint paint = new Paint(PaintFlags.AntiAlias);
            paint.SetStyle(Paint.Style.Fill);
            paint.Color = new Android.Graphics.Color(255, 255, 255, (int)(deltaPerc * 255.0f));
            // Every pixel is cleared first because the translucent circles drawn below add onto
            // whatever is already there.
            MemoryUtility.SetMemory(this.bitmap.LockPixels(), 0, (uint)this.bitmap.AllocationByteCount);
            this.bitmap.UnlockPixels();
            Canvas canvas = new Canvas(this.bitmap);
            for (int i = endsAt; i >= startsAt && i > 0; i--)
            {
                canvas.Save();
                // Scaling by i / endsAt after shifting by endsAt - i keeps each circle centred, so
                // the stacked layers build alpha toward the middle.
                canvas.Translate(endsAt - i, endsAt - i);
                scale = 2.0f * i * scalePerc;
                canvas.Scale(scale, scale);
                canvas.DrawPath(path, paint);
                canvas.Restore();
            }
        }

        public int Width { get { return this.bitmap.Width; } }
        public int Height { get { return this.bitmap.Height; } }
        public object NativeObject { get { return this.bitmap; } }

        internal readonly Bitmap bitmap;
    }
}
