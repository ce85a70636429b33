using System;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// A pen that has varying width based on the line being drawn.
    /// </summary>
    public class CalligraphyPenDrawTool : BaseDrawTool
    {
        /// <summary>
        /// Represents a line
        /// </summary>
        private struct LineSegment
        {
            public PointF Start; // start point
            public PointF End; // end point

            /// <summary>
            /// Calculate a LineSegment that is a line segment perpendicular to given start and end and
            /// with length fraction times the distance from start to end
            /// </summary>
            /// <param name="start">line start</param>
            /// <param name="end">line end</param>
            /// <param name="fraction">fraction of line</param>
            /// <returns>LineSegment that is perpendicular to the given start and end</returns>
            public static LineSegment LineSegmentPerpendicularTo(PointF start, PointF end, float fraction)
            {
                float x1 = start.X;
                float y1 = start.Y;

                float x2 = end.X;
                float y2 = end.Y;

                float dx = (x2 - x1);
                float dy = (y2 - y1);

                float line1endx = x2 + fraction / 2 * dy;
                float line1endy = y2 - fraction / 2 * dx;

                float line2endx = x2 - fraction / 2 * dy;
                float line2endy = y2 + fraction / 2 * dx;

                return new LineSegment
                {
                    Start = new PointF(line1endx, line1endy),
                    End = new PointF(line2endx, line2endy)
                };
            }

            /// <summary>
            /// Return the square length (distance ^ 2) of a line
            /// </summary>
            /// <param name="start">Line start</param>
            /// <param name="end">Line end</param>
            /// <returns>Distance squared</returns>
            public static float LengthSquared(PointF start, PointF end)
            {
                float dx1 = (end.X - start.X);
                float dy1 = (end.Y - start.Y);
                return (dx1 * dx1) + (dy1 * dy1);
            }
        }

        /// <summary>
        /// Clamp a value
        /// </summary>
        /// <param name="value">Value to clamp</param>
        /// <param name="min">Min</param>
        /// <param name="max">Max</param>
        /// <returns>Clamped value</returns>
        private float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        // 5 control points (given as PointF objects).
        private PointF[] points = new PointF[5];
        private int counter;
        private bool isFirstTouchPoint;
        private LineSegment lastSegmentOfPrev;

        private bool AddPoint(float x, float y)
        {
            points[++counter] = new PointF(x, y);

            if (counter == 4)
            {
                points[3] = new PointF((points[2].X + points[4].X) / 2.0f,
                    (points[2].Y + points[4].Y) / 2.0f);

                LineSegment prevTobetweenLines;
                if (isFirstTouchPoint)
                {
                    prevTobetweenLines = new LineSegment
                    {
                        Start = points[0],
                        End = points[0]
                    };
                    isFirstTouchPoint = false;
                }
                else
                {
                    prevTobetweenLines = lastSegmentOfPrev;
                }
                
                // read comments in the method definition
                float thickness1 = 0.2f / Clamp(LineSegment.LengthSquared(points[0], points[1]), 0.01f, 1.0f);
                float thickness2 = 0.2f / Clamp(LineSegment.LengthSquared(points[1], points[2]), 0.01f, 1.0f);
                float thickness3 = 0.2f / Clamp(LineSegment.LengthSquared(points[2], points[3]), 0.01f, 1.0f);
                var line1 = LineSegment.LineSegmentPerpendicularTo(points[0], points[1], thickness1);
                var line2 = LineSegment.LineSegmentPerpendicularTo(points[1], points[2], thickness2);
                var line3 = LineSegment.LineSegmentPerpendicularTo(points[2], points[3], thickness3);

                this.DrawManager.Canvas.MoveTo(prevTobetweenLines.Start.X, prevTobetweenLines.Start.Y);
                this.DrawManager.Canvas.AddCurve(line1.Start.X, line1.Start.Y, line2.Start.X, line2.Start.Y, line3.Start.X, line3.Start.Y); // line1.Start->line3.Start
                this.DrawManager.Canvas.AddStraightLine(line3.End.X, line3.End.Y); // line3.Start->line3.End
                this.DrawManager.Canvas.AddCurve(line2.End.X, line2.End.Y, line1.End.X, line1.End.Y, prevTobetweenLines.End.X, prevTobetweenLines.End.Y); // line3.End->line2.End->line1.End->prevTobetweenLines.End

                // reset path so it does not try to reuse the points for next stroke
                this.DrawManager.Canvas.ResetPath();

                lastSegmentOfPrev = line3;

                // The next Bezier's 1st control point is
                // the mirror of this line's 2nd control point.

                points[0] = points[3];

                // 2nd control point is the 1st peg of the next line

                points[1] = points[4];

                counter = 1;
                return false;
            }
            return true;
        }

        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.CalligraphyPen;
        }

        public override void TouchBegan(float x, float y)
        {
            base.TouchBegan(x, y);
            counter = 0;
            isFirstTouchPoint = true;
            points[0] = new PointF(x, y);
            this.DrawManager.Canvas.StartPath();
        }

        public override void TouchMoved(float x, float y)
        {
            base.TouchMoved(x, y);
            AddPoint(x, y);
        }

        public override void TouchEnded(float x, float y)
        {
            base.TouchEnded(x, y);
            // keep adding points until AddPoint returns false, which means we need to stop adding and render the line
            while (AddPoint(x, y));
            this.DrawManager.Canvas.EndPath();
        }

        public override void UpdateFromSettings()
        {
			// first fill immediate, then stroke immediate
            this.Color = Settings.Instance.CalligraphyPenFillColor;
			Width = Settings.Instance.CalligraphyPenWidth;
			LineDrawMode = LineDrawMode.FillAndStroke;
            base.UpdateFromSettings();
        }
    }
}
