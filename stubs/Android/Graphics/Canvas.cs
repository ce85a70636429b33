// Stands in for Android.Graphics.Canvas: draws into a Bitmap through a SkiaSharp SKCanvas over the bitmap's pixels.
using System;
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// Each drawing call turns its Android arguments into SkiaSharp ones for the one SKCanvas,
    /// which SetBitmap disposes and replaces; a null bitmap gives an SKNoDrawCanvas.
    /// </summary>
    public class Canvas : Java.Lang.Object
    {
        private SKCanvas sk;
        private Bitmap bitmap;

        public Canvas(Bitmap bitmap) { SetBitmap(bitmap); }

        public void SetBitmap(Bitmap bitmap)
        {
            if (bitmap != null && !bitmap.IsMutable) throw new InvalidOperationException("Immutable bitmap passed to Canvas constructor");
            sk?.Dispose();
            this.bitmap = bitmap;
            sk = bitmap == null ? new SKNoDrawCanvas(0, 0) : new SKCanvas(bitmap.Sk);
        }

        public int Width { get { return bitmap == null ? 0 : bitmap.Width; } }
        public int Height { get { return bitmap == null ? 0 : bitmap.Height; } }
        public bool IsHardwareAccelerated { get { return false; } }

        protected override void Dispose(bool disposing) { if (disposing) { sk?.Dispose(); sk = null; } base.Dispose(disposing); }

        // ---- state ----
        public int Save() { return sk.Save(); }
        public int SaveLayer(RectF bounds, Paint paint)
        {
            using (SKPaint p = paint?.ToSKPaint()) return bounds == null ? sk.SaveLayer(p) : sk.SaveLayer(Path.ToSK(bounds), p);
        }
        public void Restore() { sk.Restore(); }
        public void RestoreToCount(int count) { sk.RestoreToCount(count); }

        public void Translate(float dx, float dy) { sk.Translate(dx, dy); }
        public void Scale(float sx, float sy) { sk.Scale(sx, sy); }
        public void Rotate(float degrees) { sk.RotateDegrees(degrees); }
        public void Rotate(float degrees, float px, float py) { sk.RotateDegrees(degrees, px, py); }
        public Matrix Matrix
        {
            get { return new Matrix(sk.TotalMatrix); }
            set { sk.SetMatrix(value == null ? SKMatrix.Identity : value.Sk); }
        }

        public bool ClipRect(Rect r) { sk.ClipRect(new SKRect(r.Left, r.Top, r.Right, r.Bottom), SKClipOperation.Intersect, true); return !sk.IsClipEmpty; }
        public bool ClipRect(float left, float top, float right, float bottom) { sk.ClipRect(new SKRect(left, top, right, bottom), SKClipOperation.Intersect, true); return !sk.IsClipEmpty; }
        /// <summary>As on Android 9 and later for an app that targets API 28: Region.Op.Replace is refused.</summary>
        public bool ClipRect(float left, float top, float right, float bottom, Region.Op op)
        {
            if (op == Region.Op.Replace) throw new Java.Lang.IllegalArgumentException("Invalid Region.Op - only INTERSECT and DIFFERENCE are allowed");
            // Any op other than Replace, Difference included, clips as an intersection here;
            // Android cuts the rect out for Difference and also refuses Union, Xor and
            // ReverseDifference.
            return ClipRect(left, top, right, bottom);
        }
        public bool ClipPath(Path path) { sk.ClipPath(path.Sk, SKClipOperation.Intersect, true); return !sk.IsClipEmpty; }

        // ---- drawing ----
        private void WithPaint(Paint paint, Action<SKPaint> draw)
        {
            // A null paint draws with a default SKPaint here, where Android's shape, path and line
            // calls throw.
            using (SKPaint p = paint != null ? paint.ToSKPaint() : new SKPaint()) draw(p);
        }

        public void DrawColor(Color color) { sk.DrawColor(new SKColor((uint)color.ToArgb()), SKBlendMode.SrcOver); }
        public void DrawColor(Color color, PorterDuff.Mode mode) { sk.DrawColor(new SKColor((uint)color.ToArgb()), (mode ?? PorterDuff.Mode.SrcOver).Sk); }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { WithPaint(paint, p => sk.DrawRect(new SKRect(left, top, right, bottom), p)); }
        public void DrawRect(Rect r, Paint paint) { DrawRect(r.Left, r.Top, r.Right, r.Bottom, paint); }
        public void DrawRoundRect(float left, float top, float right, float bottom, float rx, float ry, Paint paint)
        {
            WithPaint(paint, p => sk.DrawRoundRect(new SKRect(left, top, right, bottom), rx, ry, p));
        }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { WithPaint(paint, p => sk.DrawCircle(cx, cy, radius, p)); }
        public void DrawPath(Path path, Paint paint) { WithPaint(paint, p => sk.DrawPath(path.Sk, p)); }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            WithPaint(paint, p => { p.Style = SKPaintStyle.Stroke; sk.DrawLine(startX, startY, stopX, stopY, p); });
        }
        /// <summary>Lines from each 4 values x0,y0,x1,y1.</summary>
        public void DrawLines(float[] pts, Paint paint)
        {
            WithPaint(paint, p =>
            {
                p.Style = SKPaintStyle.Stroke;
                for (int i = 0; i + 3 < pts.Length; i += 4) sk.DrawLine(pts[i], pts[i + 1], pts[i + 2], pts[i + 3], p);
            });
        }

        // ---- bitmaps ----
        private static SKSamplingOptions Sampling(Paint paint)
        {
            return paint == null ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None) : paint.Sampling;
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            using (SKImage img = bitmap.ToSKImage())
                WithPaint(paint, p => { p.Style = SKPaintStyle.Fill; sk.DrawImage(img, left, top, Sampling(paint), p); });
        }
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
        {
            DrawBitmap(bitmap, src, new SKRect(dst.Left, dst.Top, dst.Right, dst.Bottom), paint);
        }
        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint) { DrawBitmap(bitmap, src, Path.ToSK(dst), paint); }
        private void DrawBitmap(Bitmap bitmap, Rect src, SKRect dst, Paint paint)
        {
            SKRect s = src == null ? new SKRect(0, 0, bitmap.Width, bitmap.Height) : new SKRect(src.Left, src.Top, src.Right, src.Bottom);
            using (SKImage img = bitmap.ToSKImage())
                WithPaint(paint, p => { p.Style = SKPaintStyle.Fill; sk.DrawImage(img, s, dst, Sampling(paint), p); });
        }

        // ---- text (x is the start, y the baseline, as on Android) ----
        public void DrawText(string text, float x, float y, Paint paint)
        {
            // A null paint returns without drawing here, where Android throws.
            if (string.IsNullOrEmpty(text) || paint == null) return;
            using (SKFont f = paint.ToSKFont())
                WithPaint(paint, p => sk.DrawText(text, x, y, paint.TextAlign.Sk, f, p));
        }
        public void DrawText(string text, int start, int end, float x, float y, Paint paint)
        {
            // End before start returns silently here, where Android throws
            // IndexOutOfBoundsException.
            if (text == null || end <= start) return;
            DrawText(text.Substring(start, end - start), x, y, paint);
        }
    }
}
