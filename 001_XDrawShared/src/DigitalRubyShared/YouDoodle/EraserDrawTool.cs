/*
 * Erases by stroking with a fully transparent color and the Clear blend mode, so stroked pixels
 * are cleared, not painted; only the width comes from settings.
 */
namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Eraser draw tool - clears canvas with size
    /// </summary>
    public class EraserDrawTool : StrokeDrawTool
    {
        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.Eraser;
            Color = new SelectedColor { Color = new Color(0, 0, 0, 0) };
            BlendMode = BlendMode.Clear;
        }

        public override void UpdateFromSettings()
        {
            Width = Settings.Instance.EraserWidth;
            base.UpdateFromSettings();
        }
    }
}
