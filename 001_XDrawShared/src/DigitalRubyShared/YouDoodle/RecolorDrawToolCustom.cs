/*
 * Stamps a recolor effect by editing canvas pixels directly. For each stamp, a square of side
 * Width centered on the touch point is passed to a RecolorHelper along with the locked canvas
 * bytes and the current color. The square is then invalidated so it is redrawn.
 */
using System;

namespace DigitalRubyShared.YouDoodle
{
    public class RecolorDrawToolCustom : StampDrawTool
    {
        private readonly RecolorHelper recolorHelper = new RecolorHelper();

        protected override void RenderStamp(float x, float y, float deltaX, float deltaY)
        {
            int width = (int)Width;
            int halfWidth = width / 2;

            // Integer truncation keeps odd sizes centered; e.g. Width 9.7 gives side 9 and
            // halfWidth 4, which covers x - 4 through x + 4.
            Rectangle r = new Rectangle
            {
                X = (int)x - halfWidth,
                Y = (int)y - halfWidth,
                Width = (int)Width,
                Height = (int)Width
            };

			// The helper is re-initialized on every stamp with the freshly locked pointer and the
			// canvas size, and the bytes are unlocked before the region is invalidated.
			IntPtr canvasBytes = DrawManager.Canvas.LockBytes();
			recolorHelper.Initialize(canvasBytes, Color.Color, DrawManager.Canvas.Width, DrawManager.Canvas.Height);
            recolorHelper.Recolor(r);
			DrawManager.Canvas.UnlockBytes();
            DrawManager.Canvas.Invalidate(r.Left, r.Top, r.Width, r.Height);
        }

        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.Recolor;
            // These spacing values are passed to StampDrawTool, which uses them to place stamps
            // along a stroke.
            MaxSpacing = float.MaxValue;
            SpacingModifier = 0.1f;
        }

        public override void UpdateFromSettings()
        {
            Color = Settings.Instance.RecolorColor;
            Width = Settings.Instance.RecolorWidth;
            base.UpdateFromSettings();
        }
    }
}
