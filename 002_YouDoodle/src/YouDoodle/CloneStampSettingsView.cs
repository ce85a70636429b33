/*
 * Clone stamp tool settings panel with width, softness and opacity sliders. LoadFromSettings finds
 * the sliders anywhere below this view, seeds them from Settings.Instance and links opacity to the
 * width slider's preview circle. SaveToSettings writes them back and makes clone stamp the current
 * tool. SaveToSettings relies on LoadFromSettings having run first.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class CloneStampSettingsView : BaseToolSettingsView
    {
        private SliderWithText widthSlider;
        private SliderWithText softnessSlider;
        private SliderWithText opacitySlider;

        private void Initialize()
        {
        }

        public CloneStampSettingsView(Context context) :
            base(context)
        {
            Initialize();
        }

        public CloneStampSettingsView(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            Initialize();
        }

        public CloneStampSettingsView(Context context, IAttributeSet attrs, Int32 defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        public override void LoadFromSettings()
        {
            base.LoadFromSettings();

            widthSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.CloneStampWidthSlider);
            softnessSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.CloneStampSoftnessSlider);
            opacitySlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.CloneStampOpacitySlider);

            // Raises the width minimum to 3 and keeps the slider's existing maximum.
            widthSlider.SetRange(3.0f, widthSlider.MaximumValue, Settings.Instance.CloneStampWidth);
            // Softness and opacity are stored as fractions and shown as 1–100 percent; for
            // example, 0.25 is shown as 25.
            softnessSlider.SetRange(1.0f, 100.0f, Settings.Instance.CloneStampSoftness * 100.0f);
            softnessSlider.CircleView.Visibility = ViewStates.Gone;
            softnessSlider.TextSuffix = "%";
            // Re-lays out the slider after its circle is hidden and its suffix changed.
            softnessSlider.RequestLayout();

            opacitySlider.SetRange(1.0f, 100.0f, Settings.Instance.CloneStampOpacity * 100.0f);
            opacitySlider.CircleView.Visibility = ViewStates.Gone;
            opacitySlider.TextSuffix = "%";
            opacitySlider.RequestLayout();
            opacitySlider.ValueChanged += (sender, e) =>
            {
                // Percent to byte alpha: 50 gives 127 after truncation, and 100 gives 255.
                widthSlider.CircleView.Opacity = (Byte)(opacitySlider.Value * 2.55f);
            };
            // Applied once directly, so the preview matches the loaded opacity before any change.
            widthSlider.CircleView.Opacity = (Byte)(opacitySlider.Value * 2.55f);
        }

        public override void SaveToSettings()
        {
            base.SaveToSettings();

            Settings.Instance.CurrentTool = DrawTool.CloneStamp;
            Settings.Instance.CloneStampWidth = widthSlider.Value;
            // Divides by 100 to store fractions again: 25 becomes 0.25.
            Settings.Instance.CloneStampSoftness = softnessSlider.Value * 0.01f;
            Settings.Instance.CloneStampOpacity = opacitySlider.Value * 0.01f;
        }
    }
}
