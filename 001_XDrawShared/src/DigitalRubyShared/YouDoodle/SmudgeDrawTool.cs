/*
 * Smudges the canvas by dragging pixels along the stroke. At each stamp, the Width-by-Width square
 * under the previous stamp is copied into a scratch canvas. That copy is then drawn through the
 * mask at the current stamp position. The scratch canvas is rebuilt whenever the width changes.
 * The recorded point is reset when a touch ends, so each stroke begins without a previous stamp.
 */
namespace DigitalRubyShared.YouDoodle
{
    public class SmudgeDrawTool : SoftDrawTool
    {
        private PointF lastRenderPoint;
        private IDrawCanvas subRegion;

        protected override void SetupDefaults()
        {
            base.SetupDefaults();

            DrawToolType = DrawTool.Smudge;
            BlendMode = BlendMode.SourceAtop;
        }

        protected override void RenderStamp(float x, float y, float deltaX, float deltaY)
        {
            // Converts the stamp centre to a top-left corner. For example, with Width 30 and x =
            // 100, the corner's x is 85.
            float offset = Width * 0.5f;
            PointF pt = new PointF(x - offset, y - offset);
            // A recorded point of (0,0) means no earlier stamp yet. An unchanged position is
            // skipped.
            if ((lastRenderPoint.X != 0.0f || lastRenderPoint.Y != 0.0f) && (lastRenderPoint.X != pt.X || lastRenderPoint.Y != pt.Y))
            {
                // copy the last point to the sub-region
                RectangleF last = new RectangleF(lastRenderPoint.X + 0.5f, lastRenderPoint.Y + 0.5f, Width, Width);
                // Targets the origin of subRegion, which is exactly Width by Width in size.
                RectangleF dst = new RectangleF(0.0f, 0.0f, Width, Width);
                GraphicsUtility.CopyToCanvas(DrawManager.Canvas, last, subRegion, dst);

                // draw sub-region with mask to actual canvas
                DrawManager.Canvas.DrawCanvas(subRegion, Mask, pt.X, pt.Y);
            }

            // record last render point
            lastRenderPoint = pt;
        }

        protected override void OnWidthChanged(ref float width)
        {
            base.OnWidthChanged(ref width);
            // The width is truncated to whole pixels, so a width of 30.7 gives a 30-pixel scratch
            // canvas.
            subRegion = GraphicsUtility.CreateDrawCanvas((int)Width, (int)Width);
        }

        public override void TouchEnded(float x, float y)
        {
            base.TouchEnded(x, y);
            // Zeroing the point keeps the next stroke from smudging pixels taken from where this
            // stroke ended.
            lastRenderPoint.X = lastRenderPoint.Y = 0.0f;
        }

        public override void UpdateFromSettings()
        {
            Width = Settings.Instance.SmudgeWidth;
            Softness = Settings.Instance.SmudgeSoftness;
            base.UpdateFromSettings();
        }

        public override int MaxIterations { get { return 100; } }
    }
}
