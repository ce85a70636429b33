using System;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Flood fill draw tool
    /// </summary>
    public class FloodFillDrawTool : BaseDrawTool
    {
        private readonly FloodFillHelper floodFillHelper = new FloodFillHelper();

        private void FloodFill(int x, int y)
        {
            // lock bytes of draw manager canvas - memory will stay valid and not be re-used until we unlock
            IntPtr canvasRawData = DrawManager.Canvas.LockBytes();

            // make a temporary mask, with white samples and transparent samples as a region to flood fill
            IAlphaMask tempAlphaMask = GraphicsUtility.CreateAlphaMask(DrawManager.Canvas.Width, DrawManager.Canvas.Height);

            // lock the mask bytes
            IntPtr tempAlphaMaskRawData = tempAlphaMask.LockBytes();

            floodFillHelper.Initialize(canvasRawData, tempAlphaMaskRawData,
                tempAlphaMask.Width, tempAlphaMask.Height,
                x, y, Tolerance);
            Rectangle filledRect = floodFillHelper.FloodFill();

            // unlock bytes of mask - allow for re-use of the memory
            tempAlphaMask.UnlockBytes();

            // unlock bytes of draw manager canvas - allow for re-use of the memory
            DrawManager.Canvas.UnlockBytes();

            // A zero-sized filledRect skips drawing, the flush and the alert.
            if (filledRect.Width > 0 && filledRect.Height > 0)
            {
                // now draw the filled in pixels onto the canvas
                DrawManager.Canvas.DrawMask(tempAlphaMask, 0.0f, 0.0f, filledRect);
                DrawManager.Canvas.Flush();
                if (GraphicsUtility.IsFull(tempAlphaMask, 255))
                {
                    DrawManager.UI.ShowAlert(UIText.Important, UIText.DrawToolsWorkOnTheForegroundOnly);
                }
            }
        }

        /// <summary>
        /// Setup
        /// </summary>
        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            // Tolerance is on a 0 - 255 scale; 20 is the default until settings are read.
            Tolerance = 20;
            DrawToolType = DrawTool.FloodFill;
        }

        /// <summary>
        /// Tapped
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        public override void Tapped(float x, float y)
        {
            base.Tapped(x, y);

            // The cast truncates toward zero, e.g. 10.9 becomes 10 and -0.5 becomes 0.
            FloodFill((int)x, (int)y);
        }

        /// <summary>
        /// Update from settings
        /// </summary>
        public override void UpdateFromSettings()
        {
            Tolerance = Settings.Instance.FloodFillTolerance;
            Color = Settings.Instance.FloodFillColor;
            Opacity = Settings.Instance.FloodFillOpacity;
            // Zero opacity switches the fill to Clear blending; any other opacity draws normally.
            if (Opacity == 0.0f)
            {
                BlendMode = BlendMode.Clear;
            }
            else
            {
                BlendMode = BlendMode.Normal;
            }
            base.UpdateFromSettings();
        }

        /// <summary>
        /// Flood fill tolerance, 0 - 255
        /// </summary>
        public float Tolerance { get; set; }
    }
}
