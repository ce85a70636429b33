/*
 * Recolor tool settings panel. LoadFromSettings fills a color picker, with the extended colors
 * hidden, and a width slider from Settings, and ties the slider's circle preview to the chosen
 * color. SaveToSettings writes both values back and selects the recolor tool.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class RecolorSettingsView : BaseToolSettingsView
    {
        private ColorPickerScrollView colorPicker;
        private SliderWithText slider;

        private void Initialize()
        {
        }

        /// <summary>
        /// Recomputes the picker rows 50 ms after a size change, with the same arguments as at
        /// load.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UIUtility.RunOnUIThreadWithDelay(50, () =>
            {
                CalculatePickerRows(colorPicker, 0, 150);
            });
        }

        public RecolorSettingsView(Context context) : base(context)
        {
            Initialize();
        }

        public RecolorSettingsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public RecolorSettingsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public override void LoadFromSettings()
        {
            base.LoadFromSettings();

            colorPicker = this.FindViewById<ColorPickerScrollView>(Resource.Id.colorPicker);
            // Set before PopulateColors so the population runs without the extended colors.
            colorPicker.ShowExtended = false;
            colorPicker.PopulateColors();
            slider = this.FindViewById<SliderWithText>(Resource.Id.sliderWithTextPen);
            // Fills the width slider's circle with the image of the newly highlighted color.
            colorPicker.HighlightedViewChanged += (sender, e) =>
            {
                slider.CircleView.FillShader = TextureManager.Instance.GetFullImage<Android.Graphics.BitmapShader>(colorPicker.SelectedColor);
            };

            CalculatePickerRows(colorPicker, 0, 150);
            colorPicker.SelectedColor = Settings.Instance.RecolorColor;
            // Only the value is set here; unlike the other panels, the slider's range is left as
            // it is.
            slider.Value = Settings.Instance.RecolorWidth;
        }

        public override void SaveToSettings()
        {
            base.SaveToSettings();
            Settings.Instance.CurrentTool = DrawTool.Recolor;
            Settings.Instance.RecolorColor = colorPicker.SelectedColor;
            Settings.Instance.RecolorWidth = slider.Value;
        }
    }
}
