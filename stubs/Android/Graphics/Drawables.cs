// Stands in for Android.Graphics.Drawables.Drawable, BitmapDrawable and ColorDrawable: bounds and Draw(Canvas).
using System;
using Android.Graphics;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        private Rect bounds = new Rect();

        public Rect Bounds { get { return bounds; } set { SetBounds(value.Left, value.Top, value.Right, value.Bottom); } }
        /// <summary>
        /// This replaces the Rect object, so a Rect read earlier from Bounds keeps the old edges;
        /// Android sets the same Rect in place.
        /// </summary>
        public void SetBounds(int left, int top, int right, int bottom) { bounds = new Rect(left, top, right, bottom); }

        public virtual int IntrinsicWidth { get { return -1; } }
        public virtual int IntrinsicHeight { get { return -1; } }

        public abstract void Draw(Canvas canvas);
    }

    public class BitmapDrawable : Drawable
    {
        private readonly Paint paint = new Paint(PaintFlags.FilterBitmap | PaintFlags.Dither);
        private Shader.TileMode tileX, tileY;

        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        /// <summary>
        /// The res argument is ignored, so the intrinsic size is the bitmap's pixel size, where
        /// Android scales it to the resources' density.
        /// </summary>
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; private set; }
        public override int IntrinsicWidth { get { return Bitmap == null ? -1 : Bitmap.Width; } }
        public override int IntrinsicHeight { get { return Bitmap == null ? -1 : Bitmap.Height; } }

        public void SetAntiAlias(bool aa) { paint.AntiAlias = aa; }
        public void SetFilterBitmap(bool filter) { paint.FilterBitmap = filter; }
        public void SetTileModeXY(Shader.TileMode x, Shader.TileMode y) { tileX = x; tileY = y; }

        /// <summary>Stretches the bitmap over the bounds, or tiles it from the bounds' corner when a tile mode is set.</summary>
        public override void Draw(Canvas canvas)
        {
            if (Bitmap == null || Bitmap.IsRecycled) return;
            Rect b = Bounds;
            if (tileX != null || tileY != null)
            {
                Paint p = new Paint(paint);
                BitmapShader s = new BitmapShader(Bitmap, tileX ?? Shader.TileMode.Clamp, tileY ?? Shader.TileMode.Clamp);
                Matrix m = new Matrix();
                m.SetTranslate(b.Left, b.Top);
                s.SetLocalMatrix(m);
                p.SetShader(s);
                canvas.DrawRect(b, p);
            }
            else
            {
                canvas.DrawBitmap(Bitmap, null, b, paint);
            }
        }
    }

    public class ColorDrawable : Drawable
    {
        private readonly Paint paint = new Paint();
        public ColorDrawable(Color color) { paint.Color = color; }
        public override void Draw(Canvas canvas) { if (paint.Alpha != 0) canvas.DrawRect(Bounds, paint); }
    }
}
