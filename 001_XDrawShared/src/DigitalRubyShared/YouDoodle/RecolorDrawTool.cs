namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Recolor draw tool, strokes that change the color of the canvas
    /// </summary>
    public class RecolorDrawTool : StrokeDrawTool
    {
        /// <summary>
        /// Setup
        /// </summary>
        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.Recolor;
            // The Color blend mode applies the stroke color to the canvas pixels beneath, rather
            // than painting plain color over them.
            BlendMode = BlendMode.Color;
        }

        /// <summary>
        /// Update from settings
        /// </summary>
        public override void UpdateFromSettings()
        {
            Color = Settings.Instance.RecolorColor;
            Width = Settings.Instance.RecolorWidth;
            base.UpdateFromSettings();
        }
    }
}
