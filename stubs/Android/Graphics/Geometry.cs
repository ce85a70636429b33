// Stands in for Android.Graphics.Rect, RectF, Point, PointF: plain value holders as Android has them.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// Equals is not overridden, so two Rects with the same edges compare unequal; Android's Rect
    /// compares its four edges.
    /// </summary>
    public class Rect
    {
        public int Left, Top, Right, Bottom;
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Width() { return Right - Left; }
        public int Height() { return Bottom - Top; }
        public bool IsEmpty { get { return Left >= Right || Top >= Bottom; } }
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public void SetEmpty() { Left = Top = Right = Bottom = 0; }
        public void Offset(int dx, int dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
        public bool Contains(int x, int y) { return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom; }
        public bool Intersect(int left, int top, int right, int bottom)
        {
            if (Left < right && left < Right && Top < bottom && top < Bottom)
            {
                if (Left < left) Left = left;
                if (Top < top) Top = top;
                if (Right > right) Right = right;
                if (Bottom > bottom) Bottom = bottom;
                return true;
            }
            return false;
        }
        public void Union(int left, int top, int right, int bottom)
        {
            if (left >= right || top >= bottom) return;
            if (Left < Right && Top < Bottom)
            {
                if (Left > left) Left = left;
                if (Top > top) Top = top;
                if (Right < right) Right = right;
                if (Bottom < bottom) Bottom = bottom;
            }
            else { Left = left; Top = top; Right = right; Bottom = bottom; }
        }
        public void Union(Rect r) { Union(r.Left, r.Top, r.Right, r.Bottom); }
        public override string ToString() { return "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")"; }
    }

    public class RectF
    {
        public float Left, Top, Right, Bottom;
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public RectF(RectF r) { if (r != null) Set(r); }
        public float Width() { return Right - Left; }
        public float Height() { return Bottom - Top; }
        public float CenterX() { return (Left + Right) * 0.5f; }
        public float CenterY() { return (Top + Bottom) * 0.5f; }
        public bool IsEmpty { get { return !(Left < Right && Top < Bottom); } }
        public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public void Set(RectF r) { Set(r.Left, r.Top, r.Right, r.Bottom); }
        public void SetEmpty() { Left = Top = Right = Bottom = 0; }
        public void Offset(float dx, float dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
        public void Inset(float dx, float dy) { Left += dx; Top += dy; Right -= dx; Bottom -= dy; }
        public bool Contains(float x, float y) { return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom; }
        public bool Contains(float left, float top, float right, float bottom)
        {
            return Left < Right && Top < Bottom && Left <= left && Top <= top && Right >= right && Bottom >= bottom;
        }
        public bool Intersects(float left, float top, float right, float bottom) { return Left < right && left < Right && Top < bottom && top < Bottom; }
        public bool Intersect(float left, float top, float right, float bottom)
        {
            if (Left < right && left < Right && Top < bottom && top < Bottom)
            {
                if (Left < left) Left = left;
                if (Top < top) Top = top;
                if (Right > right) Right = right;
                if (Bottom > bottom) Bottom = bottom;
                return true;
            }
            return false;
        }
        public bool Intersect(RectF r) { return Intersect(r.Left, r.Top, r.Right, r.Bottom); }
        public void Union(float left, float top, float right, float bottom)
        {
            if (left >= right || top >= bottom) return;
            if (Left < Right && Top < Bottom)
            {
                if (Left > left) Left = left;
                if (Top > top) Top = top;
                if (Right < right) Right = right;
                if (Bottom < bottom) Bottom = bottom;
            }
            else { Left = left; Top = top; Right = right; Bottom = bottom; }
        }
        public void Union(RectF r) { Union(r.Left, r.Top, r.Right, r.Bottom); }
        /// <summary>
        /// C# formats floats without a trailing .0 and with the current culture's decimal mark, so
        /// this gives RectF(0, 0, 10, 10) where Android gives RectF(0.0, 0.0, 10.0, 10.0).
        /// </summary>
        public override string ToString() { return "RectF(" + Left + ", " + Top + ", " + Right + ", " + Bottom + ")"; }
    }

    /// <summary>
    /// Equals is not overridden, so points compare by reference; Android's Point compares X and Y.
    /// </summary>
    public class Point
    {
        public int X, Y;
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
    }

    /// <summary>
    /// As with Point, Equals compares references here, unlike Android's PointF, which compares X
    /// and Y.
    /// </summary>
    public class PointF
    {
        public float X, Y;
        public PointF() { }
        public PointF(float x, float y) { X = x; Y = y; }
        public void Set(float x, float y) { X = x; Y = y; }
        public void Offset(float dx, float dy) { X += dx; Y += dy; }
    }
}
