/*
 * Paints, through the soft stamp mask, a square copied from the canvas at an offset from the
 * finger. A long press at touch start records the source point and shows a marker. Each later tap
 * or touch start resets the offset from that point to the source, so the copy begins at the source
 * and follows the stroke. Stamps draw nothing until a source exists.
 */
namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Clone stamp: a long press picks the source, each stroke or tap then paints a copy of the canvas starting at the source
    /// </summary>
    public class CloneStampDrawTool : SoftDrawTool
    {
        private bool hasSource;
        private PointF source;
        private float offsetX;
        private float offsetY;
        private object sourceCircle;
        private IDrawCanvas subRegion;

        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.CloneStamp;
            DisableStampWhileLongPressing = true;
        }

        protected override void OnWidthChanged(ref float width)
        {
            base.OnWidthChanged(ref width);
            // The scratch canvas is sized to the width, so it is dropped here and rebuilt at the
            // new size on the next stamp.
            subRegion = null;
        }

        protected override void RenderStamp(float x, float y, float deltaX, float deltaY)
        {
            if (!hasSource)
            {
                return;
            }
            float half = Width * 0.5f;
            subRegion = subRegion ?? GraphicsUtility.CreateDrawCanvas((int)Width, (int)Width);
            // With source (100, 50), a stroke started at (300, 50) and width 20, a stamp at (310,
            // 60) copies the square from (100, 50) to (120, 70).
            RectangleF from = new RectangleF(x + offsetX - half, y + offsetY - half, (int)Width, (int)Width);
            GraphicsUtility.CopyToCanvas(DrawManager.Canvas, from, subRegion, new RectangleF(0.0f, 0.0f, (int)Width, (int)Width));
            DrawManager.Canvas.DrawCanvas(subRegion, Mask, x - half, y - half);
        }

        public override void Tapped(float x, float y)
        {
            offsetX = source.X - x;
            offsetY = source.Y - y;
            base.Tapped(x, y);
        }

        public override void TouchBegan(float x, float y)
        {
            base.TouchBegan(x, y);
            // Computed before the long press check, so on the press that sets a new source the
            // offset still uses the previous source.
            offsetX = source.X - x;
            offsetY = source.Y - y;
            if (LongPressing)
            {
                hasSource = true;
                source = new PointF(x, y);
                // The marker's radius is half the width, the size of one stamp.
                sourceCircle = DrawManager.UI.ShowCircle(sourceCircle, x, y, Width * 0.5f, 2.0f, new Color(0, 0, 0, 255), new Color(255, 255, 255, 255));
                DrawManager.UI.ShowToast(UIText.CloneStampReady, ToastPosition.Top, ToastDuration.Short);
            }
        }

        public override void UpdateFromSettings()
        {
            Width = Settings.Instance.CloneStampWidth;
            Softness = Settings.Instance.CloneStampSoftness;
            Opacity = Settings.Instance.CloneStampOpacity;
            base.UpdateFromSettings();
        }

        public override void Recycle()
        {
            base.Recycle();
            // The marker and scratch canvas are released. The source point and hasSource are kept,
            // so the next use still copies from the same place.
            DrawManager.UI.HideCircle(sourceCircle);
            sourceCircle = null;
            subRegion = null;
        }
    }
}
