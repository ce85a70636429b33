using System;
using System.Collections.Generic;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Pixel ranges of a brush circle inside its rectangle clamped to the canvas: CirclesX has one range of columns per row,
    /// CirclesY one range of rows per column, each [Start, Start + Diff) relative to the clamped rectangle
    /// </summary>
    public sealed class CircleHelper
    {
        private readonly List<PixelRange> circlesX = new List<PixelRange>();
        private readonly List<PixelRange> circlesY = new List<PixelRange>();
        private Rectangle brush;
        private Rectangle clamped;

        private static void Calculate(List<PixelRange> ranges, int first, int count, float center, int rangeFirst, int rangeLength, float rangeCenter, float radius)
        {
            ranges.Clear();
            for (int i = first; i < first + count; i++)
            {
                float d = i + 0.5f - center;
                float half = (radius * radius) - (d * d);
                int start = 0, end = 0;
                if (half >= 0.0f)
                {
                    half = (float)Math.Sqrt(half);
                    start = Math.Max(0, (int)Math.Ceiling(rangeCenter - half - 0.5f) - rangeFirst);
                    end = Math.Min(rangeLength, (int)Math.Floor(rangeCenter + half - 0.5f) + 1 - rangeFirst);
                }
                ranges.Add(end > start ? new PixelRange(start, end - start) : new PixelRange(0, 0));
            }
        }

        public static CircleHelper Instance { get; } = new CircleHelper();

        public IReadOnlyList<PixelRange> CirclesX { get { return circlesX; } }

        public IReadOnlyList<PixelRange> CirclesY { get { return circlesY; } }

        /// <summary>
        /// Clamp a brush rectangle to the canvas
        /// </summary>
        /// <returns>False if nothing of the rectangle is on the canvas</returns>
        public bool ClampRect(ref Rectangle rect, int width, int height)
        {
            brush = rect;
            int left = Math.Max(rect.X, 0);
            int top = Math.Max(rect.Y, 0);
            rect.Width = Math.Min(rect.Right, width) - left;
            rect.Height = Math.Min(rect.Bottom, height) - top;
            rect.X = left;
            rect.Y = top;
            clamped = rect;
            return (rect.Width > 0 && rect.Height > 0);
        }

        /// <summary>
        /// Calculate the circle of the rectangle last given to ClampRect. Callers pass the clamped width / 2,
        /// so at a canvas edge the circle keeps the radius and centre of the whole brush.
        /// </summary>
        public void CalculateCircleForRadius(int radius)
        {
            radius = Math.Max(radius, Math.Min(brush.Width, brush.Height) / 2);
            float centerX = brush.X + (brush.Width * 0.5f);
            float centerY = brush.Y + (brush.Height * 0.5f);
            Calculate(circlesX, clamped.Y, clamped.Height, centerY, clamped.X, clamped.Width, centerX, radius);
            Calculate(circlesY, clamped.X, clamped.Width, centerX, clamped.Y, clamped.Height, centerY, radius);
        }
    }
}
