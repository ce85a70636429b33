/*
 * Draws each stamp by drawing an alpha mask onto the canvas, centered on the stamp point. The mask
 * is a square sized from the tool width and filled with a circular mask whose softness is a
 * setting. It is built lazily when the tool is activated. A change of width, color or softness
 * drops it, and so does Recycle, so the next Activate rebuilds it from the current values.
 */
using DigitalRubyShared;
using System;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// A soft brush
    /// </summary>
    public abstract class SoftDrawTool : StampDrawTool
    {
        private float softness;

        protected IAlphaMask Mask { get; private set; }

        /// <summary>
        /// Without force, an existing mask is kept. The size truncates the width, so a width of
        /// 10.7 gives a 10 by 10 mask.
        /// </summary>
        private void CreateBitmap(bool force)
        {
            if (!force && Mask != null)
            {
                return;
            }

            Mask = GraphicsUtility.CreateAlphaMask((int)Width, (int)Width);
            Mask.FillWithCircularMask(softness);
            this.OnAlphaMaskCreated();
        }

        protected virtual void OnAlphaMaskCreated()
        {
        }

        protected override void OnWidthChanged(ref float width)
        {
            base.OnWidthChanged(ref width);
            // The mask is only discarded here and is not rebuilt until Activate runs again. Until
            // then RenderStampWithMask returns early and stamps draw nothing.
            Mask = null;
        }

        protected override void OnColorChanged()
        {
            base.OnColorChanged();
            Mask = null;
        }

        protected override void RenderStamp(float x, float y, float deltaX, float deltaY)
        {
            RenderStampWithMask(this, Mask, x, y);
        }

        /// <summary>
        /// Render a stamp onto draw tool using a mask
        /// </summary>
        /// <param name="drawTool">Draw tool</param>
        /// <param name="mask">Mask to render with</param>
        /// <param name="x">Center x</param>
        /// <param name="y">Center y</param>
        public static void RenderStampWithMask(StampDrawTool drawTool, IAlphaMask mask, float x, float y)
        {
            if (mask == null)
            {
                return;
            }

            float halfWidth = (drawTool.Width * 0.5f);
            // For example, width 9.5 at (100, 100) gives a rectangle at (95.25, 95.25) sized 10 by
            // 10, because the size is rounded up while the mask size was truncated to 9.
            RectangleF r = new RectangleF(x - halfWidth, y - halfWidth, (float)Math.Ceiling(drawTool.Width), (float)Math.Ceiling(drawTool.Width));
            drawTool.DrawManager.Canvas.DrawMask(mask, r);
        }

        public override void Activate()
        {
            base.Activate();
            CreateBitmap(false);
        }

        public override void Recycle()
        {
            base.Recycle();
            Mask = null;
            // Drops the mask and requests a collection so its memory can be reclaimed.
            GC.Collect();
        }

        public float Softness
        {
            set
            {
                // Setting the same value keeps the current mask.
                if (softness != value)
                {
                    softness = value;
                    Mask = null;
                }
            }
        }
    }
}
