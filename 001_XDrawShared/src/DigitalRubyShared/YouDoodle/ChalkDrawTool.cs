/*
 * Reuses spray paint with chalk settings: four times the droplets and smaller grains. An interval
 * of 0 keeps the base class from starting its timed spray loop.
 */
namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Chalk: dense fine grains along the stroke, nothing more while the finger rests
    /// </summary>
    public class ChalkDrawTool : SprayPaintDrawTool
    {
        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.Chalk;
        }

        public override void UpdateFromSettings()
        {
            // Base runs first and assigns the spray paint values; the chalk values below then
            // overwrite them.
            base.UpdateFromSettings();
            Color = Settings.Instance.ChalkColor;
            Width = Settings.Instance.ChalkWidth;
            Opacity = Settings.Instance.ChalkOpacity;
            Density = Settings.Instance.ChalkDensity;
        }

        public override float DensityMultiplier { get { return 4.0f; } }

        public override PointF RadiusRange { get { return new PointF(0.5f, 1.0f); } }

        public override int IntervalMilliseconds { get { return 0; } }
    }
}
