// Stands in for Android.Graphics.Matrix (3x3, Pre = this*op, Post = op*this) and Android.Graphics.Camera (3D rotation to a
// perspective matrix), handed on to SkiaSharp's SKMatrix.
using System;
using SkiaSharp;

namespace Android.Graphics
{
    public class Matrix : Java.Lang.Object
    {
        public const int MscaleX = 0, MskewX = 1, MtransX = 2, MskewY = 3, MscaleY = 4, MtransY = 5, Mpersp0 = 6, Mpersp1 = 7, Mpersp2 = 8;

        internal SKMatrix Sk = SKMatrix.Identity;

        public Matrix() { }
        public Matrix(Matrix src) { if (src != null) Sk = src.Sk; }
        internal Matrix(SKMatrix m) { Sk = m; }

        public bool IsIdentity { get { return Sk.IsIdentity; } }
        public void Reset() { Sk = SKMatrix.Identity; }
        public void Set(Matrix src) { Sk = src == null ? SKMatrix.Identity : src.Sk; }

        public void SetTranslate(float dx, float dy) { Sk = SKMatrix.CreateTranslation(dx, dy); }
        public void SetScale(float sx, float sy) { Sk = SKMatrix.CreateScale(sx, sy); }
        public void SetScale(float sx, float sy, float px, float py) { Sk = SKMatrix.CreateScale(sx, sy, px, py); }
        public void SetRotate(float degrees) { Sk = SKMatrix.CreateRotationDegrees(degrees); }
        public void SetRotate(float degrees, float px, float py) { Sk = SKMatrix.CreateRotationDegrees(degrees, px, py); }
        public void SetSkew(float kx, float ky) { Sk = SKMatrix.CreateSkew(kx, ky); }
        public bool SetConcat(Matrix a, Matrix b) { Sk = SKMatrix.Concat(a.Sk, b.Sk); return true; }

        private bool Pre(SKMatrix m) { Sk = Sk.PreConcat(m); return true; }
        private bool Post(SKMatrix m) { Sk = Sk.PostConcat(m); return true; }

        public bool PreTranslate(float dx, float dy) { return Pre(SKMatrix.CreateTranslation(dx, dy)); }
        public bool PreScale(float sx, float sy) { return Pre(SKMatrix.CreateScale(sx, sy)); }
        public bool PreScale(float sx, float sy, float px, float py) { return Pre(SKMatrix.CreateScale(sx, sy, px, py)); }
        public bool PreRotate(float degrees) { return Pre(SKMatrix.CreateRotationDegrees(degrees)); }
        public bool PreRotate(float degrees, float px, float py) { return Pre(SKMatrix.CreateRotationDegrees(degrees, px, py)); }
        public bool PreSkew(float kx, float ky) { return Pre(SKMatrix.CreateSkew(kx, ky)); }
        public bool PreConcat(Matrix other) { return Pre(other.Sk); }

        public bool PostTranslate(float dx, float dy) { return Post(SKMatrix.CreateTranslation(dx, dy)); }
        public bool PostScale(float sx, float sy) { return Post(SKMatrix.CreateScale(sx, sy)); }
        public bool PostScale(float sx, float sy, float px, float py) { return Post(SKMatrix.CreateScale(sx, sy, px, py)); }
        public bool PostRotate(float degrees) { return Post(SKMatrix.CreateRotationDegrees(degrees)); }
        public bool PostRotate(float degrees, float px, float py) { return Post(SKMatrix.CreateRotationDegrees(degrees, px, py)); }
        public bool PostSkew(float kx, float ky) { return Post(SKMatrix.CreateSkew(kx, ky)); }
        public bool PostConcat(Matrix other) { return Post(other.Sk); }

        public bool Invert(Matrix inverse)
        {
            if (!Sk.TryInvert(out SKMatrix inv)) return false;
            if (inverse != null) inverse.Sk = inv;
            return true;
        }

        /// <summary>Maps the rectangle in place to the bounds of its mapped corners; true when it stays a rectangle.</summary>
        public bool MapRect(RectF rect) { return MapRect(rect, rect); }
        public bool MapRect(RectF dst, RectF src)
        {
            SKRect r = Sk.MapRect(new SKRect(src.Left, src.Top, src.Right, src.Bottom));
            dst.Set(r.Left, r.Top, r.Right, r.Bottom);
            return RectStaysRect;
        }
        public bool RectStaysRect { get { return Sk.Persp0 == 0 && Sk.Persp1 == 0 && ((Sk.SkewX == 0 && Sk.SkewY == 0) || (Sk.ScaleX == 0 && Sk.ScaleY == 0)); } }

        public void MapPoints(float[] pts) { MapPoints(pts, 0, pts, 0, pts.Length / 2); }
        public void MapPoints(float[] dst, float[] src) { MapPoints(dst, 0, src, 0, src.Length / 2); }
        public void MapPoints(float[] dst, int dstIndex, float[] src, int srcIndex, int pointCount)
        {
            for (int i = 0; i < pointCount; i++)
            {
                SKPoint p = Sk.MapPoint(src[srcIndex + i * 2], src[srcIndex + i * 2 + 1]);
                dst[dstIndex + i * 2] = p.X; dst[dstIndex + i * 2 + 1] = p.Y;
            }
        }
        public void MapVectors(float[] vecs)
        {
            for (int i = 0; i + 1 < vecs.Length; i += 2)
            {
                SKPoint p = Sk.MapVector(vecs[i], vecs[i + 1]);
                vecs[i] = p.X; vecs[i + 1] = p.Y;
            }
        }
        public float MapRadius(float radius) { return Sk.MapRadius(radius); }

        public void GetValues(float[] values) { Sk.GetValues(values); }
        public void SetValues(float[] values) { SKMatrix m = new SKMatrix(); m.Values = values; Sk = m; }

        public override bool Equals(object obj) { return obj is Matrix m && m.Sk.Values.AsSpan().SequenceEqual(Sk.Values); }
        public override int GetHashCode() { return Sk.ScaleX.GetHashCode() ^ Sk.TransX.GetHashCode() ^ Sk.TransY.GetHashCode(); }
        public override string ToString() { return "Matrix{" + string.Join(", ", Sk.Values) + "}"; }
    }

    /// <summary>A camera 576 px (8 inches) in front of the plane: rotations about its axes give a perspective matrix.</summary>
    public class Camera : Java.Lang.Object
    {
        private const float Distance = 576f;
        private double[] r = Identity();
        private float tx, ty, tz;
        private readonly System.Collections.Generic.Stack<(double[], float, float, float)> saved = new System.Collections.Generic.Stack<(double[], float, float, float)>();

        private static double[] Identity() { return new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }; }
        private static double[] Mul(double[] a, double[] b)
        {
            double[] c = new double[9];
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) c[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
            return c;
        }
        public void Save() { saved.Push(((double[])r.Clone(), tx, ty, tz)); }
        public void Restore() { if (saved.Count > 0) { var s = saved.Pop(); r = s.Item1; tx = s.Item2; ty = s.Item3; tz = s.Item4; } }
        public void Translate(float x, float y, float z) { tx += x; ty += y; tz += z; }
        public void RotateX(float deg) { double a = deg * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a); r = Mul(r, new double[] { 1, 0, 0, 0, c, -s, 0, s, c }); }
        public void RotateY(float deg) { double a = deg * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a); r = Mul(r, new double[] { c, 0, s, 0, 1, 0, -s, 0, c }); }
        public void RotateZ(float deg) { double a = deg * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a); r = Mul(r, new double[] { c, -s, 0, s, c, 0, 0, 0, 1 }); }
        public void Rotate(float x, float y, float z) { RotateX(x); RotateY(y); RotateZ(z); }

        public void GetMatrix(Matrix matrix)
        {
            // the camera's y axis points up: flip y in and out of its space
            double[] f = { 1, 0, 0, 0, -1, 0, 0, 0, 1 };
            double[] m = Mul(Mul(f, r), f);
            float d = Distance;
            float z0 = d + tz;
            SKMatrix sk = new SKMatrix(
                (float)(m[0] * d / z0), (float)(m[1] * d / z0), tx * d / z0,
                (float)(m[3] * d / z0), (float)(m[4] * d / z0), -ty * d / z0,
                (float)(m[6] / z0), (float)(m[7] / z0), 1);
            matrix.Sk = sk;
        }
        public void ApplyToCanvas(Canvas canvas) { Matrix m = new Matrix(); GetMatrix(m); canvas.Concat(m); }
    }
}
