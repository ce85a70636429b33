/*
 * A brush that stamps the shape given by Mask along a stroke, using the stamp placement inherited
 * from StampDrawTool. SetupDefaults gives starting values. UpdateFromSettings replaces them with
 * the user's shape-brush settings. Recycle drops the mask so a reused tool starts without one.
 */
namespace DigitalRubyShared.YouDoodle
{
    public class ShapeBrushDrawTool : StampDrawTool
    {
        /// <summary>
        /// Mask for rendering
        /// </summary>
        public IAlphaMask Mask { get; set; }

        protected override void SetupDefaults()
        {
            base.SetupDefaults();

            DrawToolType = DrawTool.ShapeBrush;
            Width = 30.0f;
            Opacity = 0.5f;
            Spacing = 0.05f;
            MaxSpacing = 9999.0f;
        }

        protected override void RenderStamp(float x, float y, float deltaX, float deltaY)
        {
            // Each stamp is drawn through the shared soft-tool routine with this tool's Mask. The
            // delta arguments are ignored.
            SoftDrawTool.RenderStampWithMask(this, Mask, x, y);
        }

        public override void Recycle()
        {
            base.Recycle();
            // Cleared after the base recycle so a pooled instance does not keep the previous
            // owner's mask.
            Mask = null;
        }

        public override void UpdateFromSettings()
        {
            // The shape-brush settings are assigned before the base call runs.
            Color = Settings.Instance.ShapeBrushColor;
            Width = Settings.Instance.ShapeBrushWidth;
            Opacity = Settings.Instance.ShapeBrushOpacity;
            SpacingModifier = Settings.Instance.ShapeBrushSpacing;
            base.UpdateFromSettings();
        }
    }
}
