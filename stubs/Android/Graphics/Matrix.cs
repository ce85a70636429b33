// Stands in for Android.Graphics.Matrix (Pre = this*op, Post = op*this) and Android.Graphics.Camera (3D rotation to a perspective matrix), over SkiaSharp's SKMatrix.
using System;
using SkiaSharp;

namespace Android.Graphics
{
    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Sk = SKMatrix.Identity;

        public Matrix() { }
        public Matrix(Matrix src) { if (src != null) Sk = src.Sk; }
        internal Matrix(SKMatrix m) { Sk = m; }

        public bool IsIdentity { get { return Sk.IsIdentity; } }

        public void SetTranslate(float dx, float dy) { Sk = SKMatrix.CreateTranslation(dx, dy); }
        public void SetScale(float sx, float sy) { Sk = SKMatrix.CreateScale(sx, sy); }
        public void SetRotate(float degrees) { Sk = SKMatrix.CreateRotationDegrees(degrees); }

        private bool Pre(SKMatrix m) { Sk = Sk.PreConcat(m); return true; }
        private bool Post(SKMatrix m) { Sk = Sk.PostConcat(m); return true; }

        public bool PreTranslate(float dx, float dy) { return Pre(SKMatrix.CreateTranslation(dx, dy)); }
        public bool PreScale(float sx, float sy) { return Pre(SKMatrix.CreateScale(sx, sy)); }
        public bool PreConcat(Matrix other) { return Pre(other.Sk); }

        public bool PostTranslate(float dx, float dy) { return Post(SKMatrix.CreateTranslation(dx, dy)); }
        public bool PostScale(float sx, float sy) { return Post(SKMatrix.CreateScale(sx, sy)); }
        public bool PostRotate(float degrees) { return Post(SKMatrix.CreateRotationDegrees(degrees)); }
        public bool PostRotate(float degrees, float px, float py) { return Post(SKMatrix.CreateRotationDegrees(degrees, px, py)); }


        /// <summary>Maps the rectangle in place to the bounds of its mapped corners; true when it stays a rectangle.</summary>
        public bool MapRect(RectF rect)
        {
            SKRect r = Sk.MapRect(new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom));
            rect.Set(r.Left, r.Top, r.Right, r.Bottom);
            return Sk.Persp0 == 0 && Sk.Persp1 == 0 && ((Sk.SkewX == 0 && Sk.SkewY == 0) || (Sk.ScaleX == 0 && Sk.ScaleY == 0));
        }
    }

    /// <summary>A camera 576 px (8 inches) in front of the plane: rotations about its axes give a perspective matrix.</summary>
    public class Camera : Java.Lang.Object
    {
        private const float Distance = 576f;
        private double[] r = Identity();

        private static double[] Identity() { return new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }; }
        private static double[] Mul(double[] a, double[] b)
        {
            double[] c = new double[9];
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) c[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
            return c;
        }
        public void RotateX(float deg) { double a = deg * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a); r = Mul(r, new double[] { 1, 0, 0, 0, c, -s, 0, s, c }); }
        public void RotateY(float deg) { double a = deg * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a); r = Mul(r, new double[] { c, 0, s, 0, 1, 0, -s, 0, c }); }
        public void RotateZ(float deg) { double a = deg * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a); r = Mul(r, new double[] { c, -s, 0, s, c, 0, 0, 0, 1 }); }
        public void Rotate(float x, float y, float z) { RotateX(x); RotateY(y); RotateZ(z); }

        public void GetMatrix(Matrix matrix)
        {
            // the camera's y axis points up: flip y in and out of its space
            double[] f = { 1, 0, 0, 0, -1, 0, 0, 0, 1 };
            double[] m = Mul(Mul(f, r), f);
            // a point (x, y, 0) rotated to (X, Y, Z) is seen at (X, Y) * d / (d + Z)
            float d = Distance;
            matrix.Sk = new SKMatrix((float)m[0], (float)m[1], 0, (float)m[3], (float)m[4], 0, (float)(m[6] / d), (float)(m[7] / d), 1);
        }
    }
}
