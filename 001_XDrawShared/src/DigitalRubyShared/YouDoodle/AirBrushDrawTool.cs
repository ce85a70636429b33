/*
 * Makes the soft stamp tool the air brush. It tags the tool type and copies the air brush color,
 * width, softness and opacity from Settings before the base update runs.
 */
namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Air brush: soft round stamps at the air brush opacity
    /// </summary>
    public class AirBrushDrawTool : SoftDrawTool
    {
        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.AirBrush;
        }

        public override void UpdateFromSettings()
        {
            Color = Settings.Instance.AirBrushColor;
            Width = Settings.Instance.AirBrushWidth;
            Softness = Settings.Instance.AirBrushSoftness;
            Opacity = Settings.Instance.AirBrushOpacity;
            base.UpdateFromSettings();
        }
    }
}
