using System;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Base class for drawing stamps
    /// </summary>
    public abstract class StampDrawTool : BaseDrawTool
    {
        /// <summary>
        /// Distance travelled since the last stamp, carried between segments so the spacing stays
        /// even across TouchMoved calls.
        /// </summary>
        private float leftOverDistance;

        /// <summary>
        /// Render a single stamp
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="deltaX">Delta x from previous stamp</param>
        /// <param name="deltaY">Delta y from previous stamp</param>
        protected abstract void RenderStamp(float x, float y, float deltaX, float deltaY);

        /// <summary>
        /// All derived classes must call this method fro Setup()
        /// </summary>
        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            Spacing = 1;
            if (SpacingModifier <= 0.0f)
            {
                SpacingModifier = 0.025f;
            }
            MaxSpacing = 4.0f;
        }

        /// <summary>
        /// Tapped
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        public override void Tapped(float x, float y)
        {
            base.Tapped(x, y);

            // Setting the leftover equal to Spacing meets the loop's equality test, so a tap
            // stamps even though it covers no distance. Unlike TouchBegan, this clamp can give a
            // spacing below 1.
            leftOverDistance = Spacing = Math.Min(Width * SpacingModifier, Math.Max(1.0f, MaxSpacing));
            bool oldStampAtEndPoint = StampAtEndPoint;
            // The end-point stamp is forced on for the tap only, then restored.
            StampAtEndPoint = true;
            DoStamps(x, y, x, y);
            StampAtEndPoint = oldStampAtEndPoint;
            DrawManager.Canvas.Flush();
        }

        /// <summary>
        /// Touch began
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        public override void TouchBegan(float x, float y)
        {
            base.TouchBegan(x, y);

            leftOverDistance = 0.0f;
            // With the default modifier 0.025, a width of 40 gives spacing 1, and a width of 200
            // gives 5, capped to 4 by MaxSpacing.
            Spacing = Math.Max(1.0f, Math.Min(Width * SpacingModifier, MaxSpacing));
        }

        /// <summary>
        /// Touch moved
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        public override void TouchMoved(float x, float y)
        {
            // The previous point is read before the base call replaces CurrentPoint.
            PointF oldPoint = CurrentPoint;
            base.TouchMoved(x, y);
            DoStamps(oldPoint.X, oldPoint.Y, x, y);
        }

        /// <summary>
        /// Touch ended
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        public override void TouchEnded(float x, float y)
        {
            PointF oldPoint = CurrentPoint;
            base.TouchEnded(x, y);
            DoStamps(oldPoint.X, oldPoint.Y, x, y);
            DrawManager.Canvas.Flush();
        }

        /// <summary>
        /// Max iterations for stamps calculations
        /// </summary>
        public virtual int MaxIterations { get { return 100; } }

        /// <summary>
        /// Do stamps from one point to another
        /// </summary>
        /// <param name="startX">Start x</param>
        /// <param name="startY">Start y</param>
        /// <param name="toX">To x</param>
        /// <param name="toY">To y</param>
        public void DoStamps(float startX, float startY, float toX, float toY)
        {
            // Returning here also leaves leftOverDistance as it was for the next segment.
            if (DisableStampWhileLongPressing && LongPressing)
            {
                return;
            }

            float dx = toX - startX;
            float dy = toY - startY;
            float distance = (float)Math.Sqrt((dx * dx) + (dy * dy));
            float nextX;
            float nextY;
            float normDX = 0.0f;
            float normDY = 0.0f;
            if (distance > 0.0f)
            {
                float oneOverDistance = 1.0f / distance;
                normDX = (dx * oneOverDistance);
                normDY = (dy * oneOverDistance);
            }
            float directionX;
            float directionY;
            float currentDistance;
            int maxIterations;
            float drawDistance;
            float last_x;
            float last_y;

            directionX = 0.0f;
            directionY = 0.0f;
            maxIterations = MaxIterations;
            drawDistance = leftOverDistance + distance;
            last_x = startX;
            last_y = startY;
            // maxIterations caps the stamps per segment. The decrement only runs when the spacing
            // test passes.
            while ((leftOverDistance == Spacing || drawDistance >= Spacing) && maxIterations-- != 0)
            {
                // The first stamp after a carry-over lands Spacing - leftover along the new
                // segment. The leftover then goes negative, so later stamps take the else branch.
                // For example, spacing 4, leftover 1 and distance 10 stamp at 3 and 7 and carry 3
                // forward.
                if (leftOverDistance > 0.0f)
                {
                    directionX += normDX * (Spacing - leftOverDistance);
                    directionY += normDY * (Spacing - leftOverDistance);
                    leftOverDistance -= Spacing;
                }
                else
                {
                    directionX += normDX * Spacing;
                    directionY += normDY * Spacing;
                }
                nextX = startX + directionX;
                nextY = startY + directionY;
                RenderStamp(nextX, nextY, nextX - last_x, nextY - last_y);
                last_x = nextX;
                last_y = nextY;
                drawDistance -= Spacing;
            }
            // This is true only when the loop stopped with iterations to spare. If the cap was hit
            // or used exactly, no end stamp is drawn and the remainder is dropped.
            if (maxIterations > 0)
            {
                if (StampAtEndPoint)
                {
                    // render stamp at end point
                    RenderStamp(toX, toY, toX - last_x, toY - last_y);
                }
                leftOverDistance = drawDistance;
            }
            else
            {
                leftOverDistance = 0.0f;
            }
        }

        /// <summary>
        /// Spacing between stamps
        /// </summary>
        public float Spacing { get; set; }

        /// <summary>
        /// Whether to stamp at the end point of drawing
        /// </summary>
        public bool StampAtEndPoint { get; set; }

        /// <summary>
        /// Spacing modifier
        /// </summary>
        public float SpacingModifier { get; set; }

        /// <summary>
        /// Maximum spacing
        /// </summary>
        public float MaxSpacing { get; set; }

        /// <summary>
        /// Whether to disable stamps while long pressing
        /// </summary>
        public bool DisableStampWhileLongPressing { get; set; }
    }
}
