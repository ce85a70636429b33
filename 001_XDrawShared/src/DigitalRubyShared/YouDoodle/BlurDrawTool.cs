/*
 * Blurs a square patch of the canvas at each stamp point the base stamp tool supplies. For each
 * stamp it locks the canvas pixel bytes and box-blurs the patch. It then unlocks the bytes and
 * redraws only the rectangle the blur reports as changed. UpdateFromSettings copies the blur width
 * and intensity before the base class applies its own settings.
 */
namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Blur draw tool - blur filter
    /// </summary>
    public class BlurDrawTool : StampDrawTool
    {
        private readonly BlurHelper blurHelper = new BlurHelper();

        /// <summary>
        /// Intensity
        /// </summary>
        public float Intensity { get; set; }

        private void PerformBlur(float x, float y)
        {
            // A width of 5 gives radius 2, so a stamp at (10,10) covers x and y from 8 to 12.
            int radius = (int)Width / 2;
            Rectangle rect = new Rectangle { X = (int)x - radius, Y = (int)y - radius, Width = (int)Width, Height = (int)Width };
            nint ptr = DrawManager.Canvas.LockBytes();
            blurHelper.Initialize(ptr, DrawManager.Canvas.Width, DrawManager.Canvas.Height);
            rect = blurHelper.BoxBlurRect(rect, (int)Intensity);
            DrawManager.Canvas.UnlockBytes();
            DrawManager.Canvas.Invalidate(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.Blur;
            MaxSpacing = float.MaxValue;
            SpacingModifier = 0.2f;
            Width = 5.0f;
        }

        protected override void RenderStamp(float x, float y, float deltaX, float deltaY)
        {
            PerformBlur(x, y);
        }

        public override void UpdateFromSettings()
        {
            Intensity = Settings.Instance.BlurIntensity;
            Width = Settings.Instance.BlurWidth;
            base.UpdateFromSettings();
        }
    }
}
