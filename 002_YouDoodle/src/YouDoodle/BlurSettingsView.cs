/*
 * Blur tool settings panel. LoadFromSettings looks up the width and intensity sliders in the
 * layout and fills them from the shared Settings. SaveToSettings writes them back and makes Blur
 * the current tool, so it needs LoadFromSettings to have run first or the slider fields are null.
 */
using DigitalRubyShared.YouDoodle;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    public class BlurSettingsView : BaseToolSettingsView
    {
        private SliderWithText blurWidthSlider;
        private SliderWithText blurIntensitySlider;

        private void Initialize()
        {
        }

        public BlurSettingsView(Context context) : base(context)
        {
            Initialize();
        }

        public BlurSettingsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public BlurSettingsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public override void LoadFromSettings()
        {
            base.LoadFromSettings();

            this.blurWidthSlider = this.FindViewById<SliderWithText>(Resource.Id.sliderWithTextWidth);
            // The width floor is 3; the upper bound stays at the slider's own maximum.
            blurWidthSlider.SetRange(3, blurWidthSlider.MaximumValue, Settings.Instance.BlurWidth);
            this.blurIntensitySlider = this.FindViewById<SliderWithText>(Resource.Id.sliderWithTextBlurIntensity);
            blurIntensitySlider.SetRange(1, 100, Settings.Instance.BlurIntensity);
            // Intensity keeps its 1–100 range but hides the circle preview.
            blurIntensitySlider.CircleView.Visibility = Android.Views.ViewStates.Gone;
            blurIntensitySlider.RequestLayout();
        }

        public override void SaveToSettings()
        {
            base.SaveToSettings();
            Settings.Instance.CurrentTool = DrawTool.Blur;
            Settings.Instance.BlurWidth = blurWidthSlider.Value;
            Settings.Instance.BlurIntensity = blurIntensitySlider.Value;
        }
    }
}
