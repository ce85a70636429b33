// Stands in for Android.Graphics.Path (+ Direction, FillType), handed on to SkiaSharp's SKPath.
using System;
using SkiaSharp;

namespace Android.Graphics
{
    public class Path : Java.Lang.Object
    {
        public sealed class Direction : Java.Lang.Object
        {
            internal readonly SKPathDirection Sk;
            private Direction(SKPathDirection d) { Sk = d; }
            public static readonly Direction Cw = new Direction(SKPathDirection.Clockwise);
            public static readonly Direction Ccw = new Direction(SKPathDirection.CounterClockwise);
        }
        public sealed class FillType : Java.Lang.Object
        {
            internal readonly SKPathFillType Sk;
            private FillType(SKPathFillType f) { Sk = f; }
            public static readonly FillType Winding = new FillType(SKPathFillType.Winding);
            public static readonly FillType EvenOdd = new FillType(SKPathFillType.EvenOdd);
            public static readonly FillType InverseWinding = new FillType(SKPathFillType.InverseWinding);
            public static readonly FillType InverseEvenOdd = new FillType(SKPathFillType.InverseEvenOdd);
            internal static FillType Of(SKPathFillType f)
            {
                return f == SKPathFillType.EvenOdd ? EvenOdd : f == SKPathFillType.InverseWinding ? InverseWinding : f == SKPathFillType.InverseEvenOdd ? InverseEvenOdd : Winding;
            }
        }

        internal readonly SKPath Sk = new SKPath();

        public Path() { }
        public Path(Path src) { if (src != null) Set(src); }

        public void Set(Path src) { Sk.Reset(); Sk.AddPath(src.Sk); Sk.FillType = src.Sk.FillType; }
        public void Reset() { Sk.Reset(); }
        public void Rewind() { Sk.Rewind(); }
        public bool IsEmpty { get { return Sk.IsEmpty; } }
        public FillType GetFillType() { return FillType.Of(Sk.FillType); }
        public void SetFillType(FillType ft) { Sk.FillType = (ft ?? FillType.Winding).Sk; }

        public void MoveTo(float x, float y) { Sk.MoveTo(x, y); }
        public void RMoveTo(float dx, float dy) { Sk.RMoveTo(dx, dy); }
        public void LineTo(float x, float y) { Sk.LineTo(x, y); }
        public void RLineTo(float dx, float dy) { Sk.RLineTo(dx, dy); }
        public void QuadTo(float x1, float y1, float x2, float y2) { Sk.QuadTo(x1, y1, x2, y2); }
        public void CubicTo(float x1, float y1, float x2, float y2, float x3, float y3) { Sk.CubicTo(x1, y1, x2, y2, x3, y3); }
        public void ArcTo(RectF oval, float startAngle, float sweepAngle, bool forceMoveTo) { Sk.ArcTo(ToSK(oval), startAngle, sweepAngle, forceMoveTo); }
        public void Close() { Sk.Close(); }

        public void AddCircle(float x, float y, float radius, Direction dir) { Sk.AddCircle(x, y, radius, (dir ?? Direction.Cw).Sk); }
        public void AddRect(float left, float top, float right, float bottom, Direction dir) { Sk.AddRect(new SKRect(left, top, right, bottom), (dir ?? Direction.Cw).Sk); }
        public void AddRect(RectF rect, Direction dir) { Sk.AddRect(ToSK(rect), (dir ?? Direction.Cw).Sk); }
        public void AddOval(RectF oval, Direction dir) { Sk.AddOval(ToSK(oval), (dir ?? Direction.Cw).Sk); }
        public void AddRoundRect(float left, float top, float right, float bottom, float rx, float ry, Direction dir)
        {
            Sk.AddRoundRect(new SKRect(left, top, right, bottom), rx, ry, (dir ?? Direction.Cw).Sk);
        }
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { AddRoundRect(rect.Left, rect.Top, rect.Right, rect.Bottom, rx, ry, dir); }
        public void AddPath(Path src) { Sk.AddPath(src.Sk); }
        public void AddPath(Path src, float dx, float dy) { Sk.AddPath(src.Sk, dx, dy); }
        public void AddPath(Path src, Matrix m) { Sk.AddPath(src.Sk, in m.Sk); }

        public void Offset(float dx, float dy) { Sk.Offset(dx, dy); }
        public void Transform(Matrix m) { Sk.Transform(m.Sk); }
        public void Transform(Matrix m, Path dst) { if (dst == null || dst == this) { Transform(m); return; } dst.Set(this); dst.Transform(m); }

        /// <summary>The bounds of the path's points (control points included, as Android computes them).</summary>
        public void ComputeBounds(RectF bounds, bool exact)
        {
            SKRect r = Sk.Bounds;
            bounds.Set(r.Left, r.Top, r.Right, r.Bottom);
        }

        internal static SKRect ToSK(RectF r) { return new SKRect(r.Left, r.Top, r.Right, r.Bottom); }
    }
}
