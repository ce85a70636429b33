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
        }

        internal readonly SKPath Sk = new SKPath();

        public Path() { }

        public void Reset() { Sk.Reset(); }
        /// <summary>
        /// A null fill type gives Winding in this stub, where Android throws a
        /// NullPointerException.
        /// </summary>
        public void SetFillType(FillType ft) { Sk.FillType = (ft ?? FillType.Winding).Sk; }

        public void MoveTo(float x, float y) { Sk.MoveTo(x, y); }
        public void LineTo(float x, float y) { Sk.LineTo(x, y); }
        public void QuadTo(float x1, float y1, float x2, float y2) { Sk.QuadTo(x1, y1, x2, y2); }
        public void CubicTo(float x1, float y1, float x2, float y2, float x3, float y3) { Sk.CubicTo(x1, y1, x2, y2, x3, y3); }
        public void Close() { Sk.Close(); }

        /// <summary>
        /// A null direction gives Cw in this stub, here and in AddRoundRect, where Android throws a
        /// NullPointerException.
        /// </summary>
        public void AddCircle(float x, float y, float radius, Direction dir) { Sk.AddCircle(x, y, radius, (dir ?? Direction.Cw).Sk); }
        public void AddRoundRect(float left, float top, float right, float bottom, float rx, float ry, Direction dir)
        {
            Sk.AddRoundRect(new SKRect(left, top, right, bottom), rx, ry, (dir ?? Direction.Cw).Sk);
        }

        /// <summary>The bounds of the path's points (control points included, as Android computes them).</summary>
        public void ComputeBounds(RectF bounds, bool exact)
        {
            SKRect r = Sk.Bounds;
            bounds.Set(r.Left, r.Top, r.Right, r.Bottom);
        }

        internal static SKRect ToSK(RectF r) { return new SKRect(r.Left, r.Top, r.Right, r.Bottom); }
    }
}
