/*
 * Provides small value types for points, integer and float rectangles, and circles. Right and
 * Bottom are derived as position plus size. RectangleF adds a half-open hit test and an in-place
 * intersection.
 */
using System;

namespace DigitalRubyShared
{
    public struct PointF
    {
        public float X;
        public float Y;

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public int Left { get { return X; } }
        public int Top { get { return Y; } }
        /// <summary>
        /// Right and Bottom lie one past the last covered column or row.
        /// </summary>
        public int Right { get { return X + Width; } }
        public int Bottom { get { return Y + Height; } }

        public override string ToString()
        {
            // Doubled braces print literal braces, for example "{X=1,Y=2,Width=3,Height=4}".
            return string.Format("{{X={0},Y={1},Width={2},Height={3}}}", X, Y, Width, Height);
        }
    }

    public struct RectangleF
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float Left { get { return X; } }
        public float Top { get { return Y; } }
        public float Right { get { return X + Width; } }
        public float Bottom { get { return Y + Height; } }
        /// <summary>
        /// Zero or negative sizes count as empty, including a default rectangle.
        /// </summary>
        public bool IsEmpty { get { return Width <= 0.0f || Height <= 0.0f; } }

        public bool Contains(float x, float y)
        {
            // The test is half-open, so the left and top edges are inside and the right and bottom
            // edges are outside. For example, (0,0,10,10) contains (0,0) but not (10,5).
            return x >= X && x < Right && y >= Y && y < Bottom;
        }

        /// <summary>
        /// Replace this rectangle with its intersection with another, empty if they do not intersect
        /// </summary>
        public void Intersect(RectangleF other)
        {
            float left = Math.Max(X, other.X);
            float top = Math.Max(Y, other.Y);
            float right = Math.Min(Right, other.Right);
            float bottom = Math.Min(Bottom, other.Bottom);
            // Intersecting (0,0,10,10) with (5,5,10,10) gives (5,5,5,5). Rectangles that only
            // touch produce a zero-size result, which IsEmpty reports as empty. With no overlap at
            // all, the result is all zeros.
            this = (right >= left && bottom >= top ? new RectangleF(left, top, right - left, bottom - top) : new RectangleF());
        }
    }

    public struct CircleF
    {
        public float X;
        public float Y;
        public float Radius;

        public CircleF(float x, float y, float radius)
        {
            X = x;
            Y = y;
            Radius = radius;
        }
    }
}
