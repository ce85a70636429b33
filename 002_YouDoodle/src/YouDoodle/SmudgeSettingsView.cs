/*
 * Edits the smudge tool's width and softness with two sliders; there is no color choice.
 * LoadFromSettings reads the stored values into the sliders, and SaveToSettings writes them back
 * and makes smudge the current tool. Softness is stored as a fraction and shown as a percent.
 */
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Settings view for smudge settings
    /// </summary>
    public class SmudgeSettingsView : BaseToolSettingsView
    {
        private SliderWithText smudgeWidthSlider;
        private SliderWithText smudgeSoftnessSlider;

        public SmudgeSettingsView(Android.Content.Context context) : base(context) { Initialize(); }
        public SmudgeSettingsView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public SmudgeSettingsView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        private void Initialize()
        {
        }

        /// <summary>
        /// Load the view from settings
        /// </summary>
        public override void LoadFromSettings()
        {
            base.LoadFromSettings();
            smudgeWidthSlider = FindViewById<SliderWithText>(Resource.Id.SmudgeToolWidthSlider);
            // Width has a floor of 3, keeps the slider's existing MaximumValue as its ceiling, and
            // starts at the stored width.
            smudgeWidthSlider.SetRange(3.0f, smudgeWidthSlider.MaximumValue, Settings.Instance.SmudgeWidth);
            smudgeSoftnessSlider = FindViewById<SliderWithText>(Resource.Id.SmudgeToolSoftnessSlider);
            // A stored softness of 0.3 shows as 30 percent.
            smudgeSoftnessSlider.SetRange(1.0f, 100.0f, Settings.Instance.SmudgeSoftness * 100.0f);
            // The circle preview is hidden for softness, and the layout is requested again below.
            smudgeSoftnessSlider.CircleView.Visibility = ViewStates.Gone;
            smudgeSoftnessSlider.TextSuffix = "%";
            smudgeSoftnessSlider.RequestLayout();
        }

        /// <summary>
        /// Save the view to settings
        /// </summary>
        public override void SaveToSettings()
        {
            base.SaveToSettings();
            Settings.Instance.CurrentTool = DrawTool.Smudge;
            Settings.Instance.SmudgeWidth = smudgeWidthSlider.Value;
            // Percent goes back to a fraction: 30 is stored as 0.3.
            Settings.Instance.SmudgeSoftness = smudgeSoftnessSlider.Value * 0.01f;
        }
    }
}
