/*
 * Chalk tool settings panel. LoadFromSettings finds the color picker and three sliders, fills them
 * from Settings.Instance and wires preview updates onto the width slider's circle. SaveToSettings
 * writes the values back and makes chalk the current tool. It relies on LoadFromSettings having
 * run first, since that assigns the fields. Opacity and density are stored as fractions but shown
 * as 1–100 percent; for example, 0.4 is shown as 40.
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
    public class ChalkSettingsView : BaseToolSettingsView
    {
        private ColorPickerScrollView chalkColorPicker;
        private SliderWithText chalkWidthSlider;
        private SliderWithText chalkOpacitySlider;
        private SliderWithText chalkDensitySlider;

        private void Initialize()
        {
        }

        protected override void OnLayout(Boolean changed, Int32 l, Int32 t, Int32 r, Int32 b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Recomputes the picker's rows 50 ms after each layout, on the UI thread, rather than
            // during the layout pass.
            UIUtility.RunOnUIThreadWithDelay(50, () =>
            {
                CalculatePickerRows(chalkColorPicker, 12, 380);
            });
        }

        public ChalkSettingsView(Context context) :
            base(context)
        {
            Initialize();
        }

        public ChalkSettingsView(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            Initialize();
        }

        public ChalkSettingsView(Context context, IAttributeSet attrs, Int32 defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        public override void LoadFromSettings()
        {
            base.LoadFromSettings();

            chalkColorPicker = FindViewById<ColorPickerScrollView>(Resource.Id.ChalkColorPicker);
            chalkWidthSlider = FindViewById<SliderWithText>(Resource.Id.ChalkWidthSlider);
            chalkOpacitySlider = FindViewById<SliderWithText>(Resource.Id.ChalkOpacitySlider);
            chalkDensitySlider = FindViewById<SliderWithText>(Resource.Id.ChalkDensitySlider);

            // Attached before the picker is populated and its selection set, so any highlight
            // change from those steps already updates the width preview. The fill shader is the
            // texture TextureManager returns for the selected color.
            chalkColorPicker.HighlightedViewChanged += (sender, e) =>
            {
                chalkWidthSlider.CircleView.FillShader = TextureManager.Instance.GetFullImage<BitmapShader>(chalkColorPicker.SelectedColor);
            };
            chalkColorPicker.PopulateColors();
            CalculatePickerRows(chalkColorPicker, 12, 380);
            chalkColorPicker.SelectedColor = Settings.Instance.ChalkColor;

            chalkOpacitySlider.TextSuffix = "%";
            chalkOpacitySlider.SetRange(1.0f, 100.0f, Settings.Instance.ChalkOpacity * 100.0f);
            chalkOpacitySlider.ValueChanged += (sender, e) =>
            {
                // 2.55 maps percent to a byte alpha: 40 gives 102, and 100 gives 255.
                chalkWidthSlider.CircleView.Opacity = (Byte)(chalkOpacitySlider.Value * 2.55f);
            };
            // Also applied once directly, so the preview matches the loaded opacity before any
            // change happens.
            chalkWidthSlider.CircleView.Opacity = (Byte)(chalkOpacitySlider.Value * 2.55f);

            // Width keeps the slider's existing range and is stored unscaled, unlike the percent
            // sliders.
            chalkWidthSlider.Value = Settings.Instance.ChalkWidth;
            chalkDensitySlider.TextSuffix = "%";
            chalkDensitySlider.SetRange(1.0f, 100.0f, Settings.Instance.ChalkDensity * 100.0f);
            // The circle preview is hidden on the percent sliders; only the width slider shows it.
            chalkOpacitySlider.CircleView.Visibility = ViewStates.Gone;

            chalkDensitySlider.CircleView.Visibility = ViewStates.Gone;
        }

        public override void SaveToSettings()
        {
            base.SaveToSettings();

            Settings.Instance.CurrentTool = DrawTool.Chalk;
            Settings.Instance.ChalkColor = chalkColorPicker.SelectedColor;
            Settings.Instance.ChalkWidth = chalkWidthSlider.Value;
            // Converts the percent back to a fraction: 40 is stored as 0.4.
            Settings.Instance.ChalkOpacity = chalkOpacitySlider.Value * 0.01f;
            Settings.Instance.ChalkDensity = chalkDensitySlider.Value * 0.01f;
        }
    }
}
