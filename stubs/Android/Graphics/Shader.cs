// Stands in for Android.Graphics.Shader (+ TileMode), BitmapShader, LinearGradient, ColorFilter, ColorMatrix(ColorFilter), over SkiaSharp.
using System;
using SkiaSharp;

namespace Android.Graphics
{
    public abstract class Shader : Java.Lang.Object
    {
        public sealed class TileMode : Java.Lang.Object
        {
            internal readonly SKShaderTileMode Sk; private readonly string name;
            private TileMode(SKShaderTileMode s, string n) { Sk = s; name = n; }
            public static readonly TileMode Clamp = new TileMode(SKShaderTileMode.Clamp, "CLAMP");
            public static readonly TileMode Repeat = new TileMode(SKShaderTileMode.Repeat, "REPEAT");
            public static readonly TileMode Mirror = new TileMode(SKShaderTileMode.Mirror, "MIRROR");
            public override string ToString() { return name; }
        }

        private Matrix localMatrix;
        public void SetLocalMatrix(Matrix m) { localMatrix = m == null ? null : new Matrix(m); }

        internal SKShader ToSKShader(Paint paint)
        {
            SKShader s = CreateSK(paint);
            if (s != null && localMatrix != null && !localMatrix.IsIdentity) s = s.WithLocalMatrix(localMatrix.Sk);
            return s;
        }
        internal abstract SKShader CreateSK(Paint paint);
    }

    public class BitmapShader : Shader
    {
        private readonly Bitmap bitmap;
        private readonly TileMode tileX, tileY;
        /// <summary>
        /// This stub keeps a null bitmap, and CreateSK then gives no shader; null tile modes give
        /// Clamp. Android's constructor throws on any of these.
        /// </summary>
        public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY) { this.bitmap = bitmap; this.tileX = tileX ?? TileMode.Clamp; this.tileY = tileY ?? TileMode.Clamp; }
        internal override SKShader CreateSK(Paint paint)
        {
            if (bitmap == null || bitmap.IsRecycled) return null;
            // the bitmap as it is now (Android reads the pixels when it draws)
            return bitmap.ToSKImage().ToShader(tileX.Sk, tileY.Sk, paint != null ? paint.Sampling : SKSamplingOptions.Default);
        }
    }

    public class LinearGradient : Shader
    {
        private readonly float x0, y0, x1, y1;
        private readonly int[] colors;
        private readonly TileMode tile;
        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
        {
            this.x0 = x0; this.y0 = y0; this.x1 = x1; this.y1 = y1;
            // A null tile mode gives Clamp in this stub, where Android throws a
            // NullPointerException.
            colors = new[] { color0.ToArgb(), color1.ToArgb() }; this.tile = tile ?? TileMode.Clamp;
        }
        internal override SKShader CreateSK(Paint paint)
        {
            SKColor[] c = Array.ConvertAll(colors, v => new SKColor((uint)v));
            return SKShader.CreateLinearGradient(new SKPoint(x0, y0), new SKPoint(x1, y1), c, null, tile.Sk);
        }
    }

    public class ColorFilter : Java.Lang.Object
    {
        internal virtual SKColorFilter ToSKColorFilter() { return null; }
    }

    /// <summary>A 4x5 colour matrix, row-major, translation column in 0..255 as Android has it.</summary>
    public class ColorMatrix : Java.Lang.Object
    {
        private readonly float[] m = new float[20];
        public ColorMatrix() { Reset(); }
        public ColorMatrix(float[] src) { Set(src); }
        public void Reset() { Array.Clear(m, 0, 20); m[0] = m[6] = m[12] = m[18] = 1; }
        public void Set(float[] src) { Array.Copy(src, m, 20); }
        public void SetConcat(ColorMatrix a, ColorMatrix b)
        {
            float[] t = new float[20];
            for (int j = 0; j < 4; j++)
            {
                for (int i = 0; i < 4; i++)
                    t[j * 5 + i] = a.m[j * 5] * b.m[i] + a.m[j * 5 + 1] * b.m[5 + i] + a.m[j * 5 + 2] * b.m[10 + i] + a.m[j * 5 + 3] * b.m[15 + i];
                t[j * 5 + 4] = a.m[j * 5] * b.m[4] + a.m[j * 5 + 1] * b.m[9] + a.m[j * 5 + 2] * b.m[14] + a.m[j * 5 + 3] * b.m[19] + a.m[j * 5 + 4];
            }
            Array.Copy(t, m, 20);
        }
        public void PostConcat(ColorMatrix post) { SetConcat(post, this); }

        internal float[] ToSkia()
        {
            // SkiaSharp's matrix wants the translation in 0..1
            float[] s = (float[])m.Clone();
            s[4] /= 255f; s[9] /= 255f; s[14] /= 255f; s[19] /= 255f;
            return s;
        }
    }

    public class ColorMatrixColorFilter : ColorFilter
    {
        private readonly float[] m;
        public ColorMatrixColorFilter(ColorMatrix matrix) { m = matrix.ToSkia(); }
        internal override SKColorFilter ToSKColorFilter() { return SKColorFilter.CreateColorMatrix(m); }
    }
}
