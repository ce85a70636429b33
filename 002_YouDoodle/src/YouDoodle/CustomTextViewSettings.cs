/*
 * Value-type bundle of text styling choices: a font index, fill, outline, shadow, background and
 * border colors, and separate opacities for the text and its background. Since it is a struct,
 * each assignment makes a copy.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public struct CustomTextViewSettings
    {
        public int FontIndex;
        public SelectedColor FillColor;
        public SelectedColor OutlineColor;
        public float Opacity;
        public SelectedColor ShadowColor;
        public SelectedColor BackgroundColor;
        public SelectedColor BorderColor;
        public float BackgroundOpacity;
    }
}
