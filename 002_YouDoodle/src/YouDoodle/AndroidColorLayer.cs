/*
 * Represents a project layer that is one solid color. The constructor stores the color and paints
 * the view's background with it. ToProjectLayer copies the color's RGBA channels into a shared
 * ColorLayer, and RenderTo floods a canvas with the same color.
 */
using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Media;
using Android.Text;

using Color = Android.Graphics.Color;

namespace com.digitalruby.youdoodle
{
    public class AndroidColorLayer : AndroidProjectLayer
    {
        /// <summary>
        /// Keeps the color separately from the view's background drawable so that export and
        /// rendering can read the channels directly.
        /// </summary>
        public Color BackgroundColor { get; private set; }

        public AndroidColorLayer(string uniqueId, Color color, int width, int height, Context context) : base(uniqueId, width, height, context)
        {
            BackgroundColor = color;
            SetBackgroundColor(color);
        }

        public override Layer ToProjectLayer()
        {
            ColorLayer projLayer = new ColorLayer();
            // Each 0–255 channel, alpha included, is copied one to one into the cross-platform
            // color type. PopulateProjectLayer then fills in the base-layer fields.
            projLayer.Color = new DigitalRubyShared.Color(BackgroundColor.R, BackgroundColor.G, BackgroundColor.B, BackgroundColor.A);
            PopulateProjectLayer(projLayer);
            return projLayer;
        }

        public override void RenderTo(Canvas c, bool scale)
        {
            // DrawColor fills the whole clip area of the canvas, so the layer needs no size or
            // position here.
            c.DrawColor(BackgroundColor);
        }
    }
}
