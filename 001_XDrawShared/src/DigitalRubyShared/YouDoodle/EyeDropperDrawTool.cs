/*
 * Turns a canvas color into the tool's drawing color. Each tap or drag runs the base handler
 * first, then asks the UI for the color at that point.
 */
namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Uses the color picked on the canvas to draw
    /// </summary>
    public class EyeDropperDrawTool : BaseDrawTool
    {
        private void SelectColor(float x, float y)
        {
            Color selectedColor;
            // When no color comes back for the point, the current color is kept.
            if (DrawManager.UI.GetColorAtPoint((int)x, (int)y, out selectedColor))
            {
                // select color
                Color = new SelectedColor { Color = selectedColor };
            }
        }

        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.EyeDropper;
            Color = new SelectedColor { Color = new Color(0xff, 0x80, 0x37, 0xff) };
            BlendMode = BlendMode.None;
        }

        public override void Tapped(float x, float y)
        {
            base.Tapped(x, y);
            SelectColor(x, y);
        }

        public override void TouchMoved(float x, float y)
        {
            base.TouchMoved(x, y);
            SelectColor(x, y);
        }
    }
}
