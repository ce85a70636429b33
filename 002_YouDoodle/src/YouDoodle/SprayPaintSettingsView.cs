/*
 * Edits the spray paint tool's color, width, opacity and density. LoadFromSettings finds the
 * views, seeds them from Settings.Instance and wires the width slider's circle to preview the
 * chosen color texture and opacity. SaveToSettings writes the values back and makes spray paint
 * the current tool. Opacity and density are stored as fractions and shown as percents. Color
 * picker rows are computed during load and again after each layout pass.
 */
using System;

using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Settings view for spray paint settings
    /// </summary>
    public class SprayPaintSettingsView : BaseToolSettingsView
    {
        private ColorPickerScrollView sprayPaintColorPicker;
        private SliderWithText sprayPaintWidthSlider;
        private SliderWithText sprayPaintOpacitySlider;
        private SliderWithText sprayPaintDensitySlider;

        public SprayPaintSettingsView(Android.Content.Context context) : base(context) { Initialize(); }
        public SprayPaintSettingsView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public SprayPaintSettingsView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        private void Initialize()
        {
        }

        /// <summary>
        /// Each layout pass queues a row recompute 50 ms later, so rows follow the final measured
        /// size.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            UIUtility.RunOnUIThreadWithDelay(50, () => CalculatePickerRows(sprayPaintColorPicker, 12, 380));
        }

        /// <summary>
        /// Load the view from settings
        /// </summary>
        public override void LoadFromSettings()
        {
            base.LoadFromSettings();
            sprayPaintColorPicker = FindViewById<ColorPickerScrollView>(Resource.Id.SprayPaintColorPicker);
            sprayPaintWidthSlider = FindViewById<SliderWithText>(Resource.Id.SprayPaintWidthSlider);
            sprayPaintOpacitySlider = FindViewById<SliderWithText>(Resource.Id.SprayPaintOpacitySlider);
            sprayPaintDensitySlider = FindViewById<SliderWithText>(Resource.Id.SprayPaintDensitySlider);

            // Attached before PopulateColors and the SelectedColor assignment, so any highlight
            // change those steps raise also refreshes the preview shader.
            sprayPaintColorPicker.HighlightedViewChanged += delegate(object sender, EventArgs e)
            {
                sprayPaintWidthSlider.CircleView.FillShader = TextureManager.Instance.GetFullImage<BitmapShader>(sprayPaintColorPicker.SelectedColor);
            };
            sprayPaintColorPicker.PopulateColors();
            // Rows are computed after the colors exist and before the stored color is selected.
            CalculatePickerRows(sprayPaintColorPicker, 12, 380);
            sprayPaintColorPicker.SelectedColor = Settings.Instance.SprayPaintColor;
            sprayPaintOpacitySlider.TextSuffix = "%";
            // A stored opacity of 0.6 shows as 60 percent.
            sprayPaintOpacitySlider.SetRange(1.0f, 100.0f, Settings.Instance.SprayPaintOpacity * 100.0f);
            sprayPaintOpacitySlider.ValueChanged += delegate(object sender, EventArgs e)
            {
                // Percent maps onto a byte: 60 * 2.55 = 153.
                sprayPaintWidthSlider.CircleView.Opacity = (byte)(sprayPaintOpacitySlider.Value * 2.55f);
            };
            // SetRange ran before the handler was attached, so the starting opacity is pushed to
            // the preview once by hand.
            sprayPaintWidthSlider.CircleView.Opacity = (byte)(sprayPaintOpacitySlider.Value * 2.55f);
            // Width is assigned through Value alone, so the slider keeps whatever range it already
            // has.
            sprayPaintWidthSlider.Value = Settings.Instance.SprayPaintWidth;
            sprayPaintDensitySlider.TextSuffix = "%";
            // Density uses the same percent scale: 0.25 shows as 25.
            sprayPaintDensitySlider.SetRange(1.0f, 100.0f, Settings.Instance.SprayPaintDensity * 100.0f);

            // Only the width slider shows a circle preview.
            sprayPaintOpacitySlider.CircleView.Visibility = ViewStates.Gone;
            sprayPaintDensitySlider.CircleView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Save the view to settings
        /// </summary>
        public override void SaveToSettings()
        {
            base.SaveToSettings();
            Settings.Instance.CurrentTool = DrawTool.SprayPaint;
            Settings.Instance.SprayPaintColor = sprayPaintColorPicker.SelectedColor;
            // Width is stored unscaled, exactly as the slider reports it.
            Settings.Instance.SprayPaintWidth = sprayPaintWidthSlider.Value;
            Settings.Instance.SprayPaintOpacity = sprayPaintOpacitySlider.Value * 0.01f;
            // Percent goes back to a fraction: 25 is stored as 0.25.
            Settings.Instance.SprayPaintDensity = sprayPaintDensitySlider.Value * 0.01f;
        }
    }
}
