/*
 * Draws a smoothed freehand stroke from a sliding window of the last three touch points. Each new
 * point adds a quadratic curve that runs from the midpoint of the older pair to the midpoint of
 * the newer pair, with the middle point as control. A tap draws a filled dot instead. Translucent
 * strokes keep the path buffered until the touch ends, while opaque ones reset the path after each
 * segment.
 */
using DigitalRubyShared;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// A pencil / brush / marker draw tool
    /// </summary>
    public class StrokeDrawTool : BaseDrawTool
    {
        private PointF point0;
        private PointF point1;
        private PointF point2;

        private PointF MidPoint(PointF p1, PointF p2)
        {
            return new PointF
            {
                X = (p1.X + p2.X) * 0.5f,
                Y = (p1.Y + p2.Y) * 0.5f
            };
        }

        private void AddPoint(float x, float y)
        {
            // Shifts the window so that point0 is the newest point and point2 the oldest.
            point2 = point1;
            point1 = point0;
            point0.X = x;
            point0.Y = y;
            // The float.MinValue markers set in TouchBegan fail this test, so the first two points
            // of a stroke draw nothing. For points (20,10), (10,0) and (0,0), with the newest
            // first, the curve runs from (5,0) to (15,5) with control (10,0).
            if (point0.X >= 0.0f && point1.X >= 0.0f && point2.X >= 0.0f)
            {
                PointF midPoint1 = MidPoint(point1, point2);
                PointF midPoint2 = MidPoint(point0, point1);
                DrawManager.Canvas.MoveTo(midPoint1.X, midPoint1.Y);
                DrawManager.Canvas.AddQuadCurve(point1.X, point1.Y, midPoint2.X, midPoint2.Y);
                // When the path is not buffered, each segment is reset after it is added. When it
                // is buffered, segments accumulate until TouchEnded clears the flag.
                if (!DrawManager.Canvas.PathIsBuffered)
                {
                    DrawManager.Canvas.ResetPath();
                }
            }
        }

        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.Brush;
        }

        public override void Tapped(float x, float y)
        {
            base.Tapped(x, y);
            // The dot radius is half the painter's stroke width.
            DrawManager.Canvas.AddCircle(x, y, DrawManager.Canvas.Painter.StrokeWidth * 0.5f, LineDrawMode.Fill, true);
        }

        public override void TouchBegan(float x, float y)
        {
            base.TouchBegan(x, y);
            // Buffering is turned on only for opacity below 1, and TouchEnded turns it off again.
            if (Opacity < 1.0f)
            {
                DrawManager.Canvas.PathIsBuffered = true;
            }
            // Only the X values are marked, because the check in AddPoint tests X alone.
            point0.X = point1.X = point2.X = float.MinValue;
            DrawManager.Canvas.StartPath();
            AddPoint(x, y);
        }

        public override void TouchMoved(float x, float y)
        {
            base.TouchMoved(x, y);
            AddPoint(x, y);
        }

        public override void TouchEnded(float x, float y)
        {
            base.TouchEnded(x, y);
            DrawManager.Canvas.PathIsBuffered = false;
            DrawManager.Canvas.EndPath();
        }

        public override void UpdateFromSettings()
        {
            base.UpdateFromSettings();
        }
    }
}
