/*
 * Scatters small filled circles inside the brush circle and sends each batch to the canvas in one
 * call. Touch start and taps spray at one point, and moves spray along the segment from the last
 * point. The canvas is flushed on tap and on touch end. A touch start may also launch an async
 * loop that sprays again at CurrentPoint until InSprayLoop is cleared or a newer loop begins.
 * Subclasses tune density, droplet size and the loop interval through the virtual properties.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Spray paint: random droplets inside the brush circle along the stroke. While the finger is down it keeps spraying
    /// every IntervalMilliseconds, when there is a UI synchronization context to come back to.
    /// </summary>
    public class SprayPaintDrawTool : BaseDrawTool, ISprayPaintDrawTool
    {
        private readonly Random random = new Random();
        private readonly List<CircleF> droplets = new List<CircleF>();
        private int sprayLoopId;

        private void Spray(float fromX, float fromY, float toX, float toY)
        {
            float dx = toX - fromX;
            float dy = toY - fromY;
            // One batch per quarter width of travel, at least one. Width 20 and a 50 pixel move
            // give 50 / 5 = 10 batches, spaced evenly up to the end point. A zero-length move
            // gives one batch at the point.
            int steps = Math.Max(1, (int)(Math.Sqrt((dx * dx) + (dy * dy)) / Math.Max(1.0f, Width * 0.25f)));
            // Droplets per batch grow with density and width: density 0.5, multiplier 1 and width
            // 20 give 10. At least one is always drawn.
            int count = Math.Max(1, (int)(Density * DensityMultiplier * Width));
            PointF radiusRange = RadiusRange;
            // The list is reused between calls and refilled each time.
            droplets.Clear();
            for (int step = 1; step <= steps; step++)
            {
                for (int i = 0; i < count; i++)
                {
                    double angle = random.NextDouble() * Math.PI * 2.0;
                    // The square root spreads droplets evenly over the area of the circle of
                    // radius Width / 2 instead of crowding them at the centre.
                    double distance = Width * 0.5 * Math.Sqrt(random.NextDouble());
                    droplets.Add(new CircleF(fromX + (dx * step / steps) + (float)(distance * Math.Cos(angle)),
                        fromY + (dy * step / steps) + (float)(distance * Math.Sin(angle)),
                        radiusRange.X + ((radiusRange.Y - radiusRange.X) * (float)random.NextDouble())));
                }
            }
            DrawManager.Canvas.AddCircles(droplets, LineDrawMode.Fill, false);
        }

        private async Task SprayLoop()
        {
            // Each loop takes a new id. An older loop that is still waiting sees the changed id
            // and exits, so a quick second touch leaves only one loop running.
            int id = ++sprayLoopId;
            while (true)
            {
                // The await resumes on the synchronization context captured at this point, which
                // TouchBegan requires to exist, so Spray runs back on that thread.
                await Task.Delay(IntervalMilliseconds);
                if (!InSprayLoop || id != sprayLoopId)
                {
                    return;
                }
                Spray(CurrentPoint.X, CurrentPoint.Y, CurrentPoint.X, CurrentPoint.Y);
            }
        }

        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.SprayPaint;
        }

        public override void Tapped(float x, float y)
        {
            base.Tapped(x, y);
            Spray(x, y, x, y);
            DrawManager.Canvas.Flush();
        }

        public override void TouchBegan(float x, float y)
        {
            base.TouchBegan(x, y);
            Spray(x, y, x, y);
            // An interval of 0, as chalk uses, or no synchronization context means no loop.
            InSprayLoop = (IntervalMilliseconds > 0 && SynchronizationContext.Current != null);
            if (InSprayLoop)
            {
                _ = SprayLoop();
            }
        }

        public override void TouchMoved(float x, float y)
        {
            // Read before base updates CurrentPoint, so the segment runs from the last position to
            // the new one.
            PointF from = CurrentPoint;
            base.TouchMoved(x, y);
            Spray(from.X, from.Y, x, y);
        }

        public override void TouchEnded(float x, float y)
        {
            base.TouchEnded(x, y);
            // Clearing the flag ends the loop at its next wake-up.
            InSprayLoop = false;
            DrawManager.Canvas.Flush();
        }

        public override void UpdateFromSettings()
        {
            Color = Settings.Instance.SprayPaintColor;
            Width = Settings.Instance.SprayPaintWidth;
            Opacity = Settings.Instance.SprayPaintOpacity;
            Density = Settings.Instance.SprayPaintDensity;
            base.UpdateFromSettings();
        }

        public float Density { get; set; }

        public virtual float DensityMultiplier { get { return 1.0f; } }

        /// <summary>
        /// Minimum (X) and maximum (Y) droplet radius
        /// </summary>
        public virtual PointF RadiusRange { get { return new PointF(0.5f, 1.5f); } }

        public virtual int IntervalMilliseconds { get { return 30; } }

        public bool InSprayLoop { get; set; }
    }
}
