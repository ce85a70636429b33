namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Brush draw tool - standard 2d game brush - you could think of it as draw with size
    /// </summary>
    public class BrushDrawTool : StrokeDrawTool
    {
        /// <summary>
        /// Color, width and opacity are copied before the base call so the base sees the new
        /// values.
        /// </summary>
        public override void UpdateFromSettings()
        {
            Color = Settings.Instance.BrushFillColor;
            Width = Settings.Instance.BrushWidth;
            Opacity = Settings.Instance.BrushOpacity;
            base.UpdateFromSettings();
        }
    }
}
