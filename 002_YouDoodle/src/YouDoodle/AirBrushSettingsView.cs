/*
 * Binds the air brush tool's settings to a color picker and three sliders. LoadFromSettings finds
 * the child views, seeds them from Settings.Instance and wires the handlers that keep the width
 * slider's circle previewing the chosen color texture and opacity. SaveToSettings writes the
 * values back and makes the air brush the current tool. Softness and opacity are stored as
 * fractions but shown as 1 to 100 percent, so loading multiplies by 100 and saving by 0.01. The
 * fields are assigned only in LoadFromSettings, so it must run before SaveToSettings or a resize
 * recomputes picker rows.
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
    /// Settings view for air brush settings
    /// </summary>
    public class AirBrushSettingsView : BaseToolSettingsView
    {
        private ColorPickerScrollView colorPicker;
        private SliderWithText widthSlider;
        private SliderWithText softnessSlider;
        private SliderWithText opacitySlider;

        public AirBrushSettingsView(Android.Content.Context context) : base(context) { Initialize(); }
        public AirBrushSettingsView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public AirBrushSettingsView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        private void Initialize()
        {
        }

        /// <summary>
        /// Load the view from settings
        /// </summary>
        public override void LoadFromSettings()
        {
            base.LoadFromSettings();
            colorPicker = UIUtility.FindViewByIdRecursive<ColorPickerScrollView>(this, Resource.Id.AirBrushColorPicker);
            widthSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.AirBrushWidthSlider);
            softnessSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.AirBrushSoftnessSlider);
            opacitySlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.AirBrushOpacitySlider);
            // Width has a floor of 3, keeps the slider's existing MaximumValue as its ceiling, and
            // starts at the stored width.
            widthSlider.SetRange(3.0f, widthSlider.MaximumValue, Settings.Instance.AirBrushWidth);
            colorPicker.ShowExtended = false;

            // Attached before PopulateColors and the SelectedColor assignment, so any highlight
            // change those steps raise also refreshes the preview shader.
            colorPicker.HighlightedViewChanged += delegate(object sender, EventArgs e)
            {
                widthSlider.CircleView.FillShader = TextureManager.Instance.GetFullImage<BitmapShader>(colorPicker.SelectedColor);
            };
            colorPicker.PopulateColors();
            // Rows are computed after the colors are populated, so the picker already holds its
            // full set of colors.
            CalculateColorRows();
            colorPicker.SelectedColor = Settings.Instance.AirBrushColor;
            // A stored softness of 0.5 shows as 50, with the "%" suffix set below.
            softnessSlider.SetRange(1.0f, 100.0f, Settings.Instance.AirBrushSoftness * 100.0f);
            // Only the width slider shows a circle preview, so this slider's circle is removed
            // from layout.
            softnessSlider.CircleView.Visibility = ViewStates.Gone;
            softnessSlider.TextSuffix = "%";
            // Asks for a new layout because the circle was hidden and the suffix changed.
            softnessSlider.RequestLayout();
            opacitySlider.SetRange(1.0f, 100.0f, Settings.Instance.AirBrushOpacity * 100.0f);
            opacitySlider.CircleView.Visibility = ViewStates.Gone;
            opacitySlider.TextSuffix = "%";
            opacitySlider.RequestLayout();
            opacitySlider.ValueChanged += delegate(object sender, EventArgs e)
            {
                // Maps the 1 to 100 percent value onto a 0 to 255 byte: 100 * 2.55 = 255, and 40 *
                // 2.55 = 102.
                widthSlider.CircleView.Opacity = (byte)(opacitySlider.Value * 2.55f);
            };
            // SetRange ran before the ValueChanged handler was attached, so the starting opacity
            // is pushed to the preview once by hand.
            widthSlider.CircleView.Opacity = (byte)(opacitySlider.Value * 2.55f);
        }

        /// <summary>
        /// Save the view to settings
        /// </summary>
        public override void SaveToSettings()
        {
            base.SaveToSettings();
            Settings.Instance.CurrentTool = DrawTool.AirBrush;
            Settings.Instance.AirBrushColor = colorPicker.SelectedColor;
            Settings.Instance.AirBrushWidth = widthSlider.Value;
            // Percent goes back to a fraction: a slider value of 50 is stored as 0.5.
            Settings.Instance.AirBrushSoftness = softnessSlider.Value * 0.01f;
            Settings.Instance.AirBrushOpacity = opacitySlider.Value * 0.01f;
        }

        private void CalculateColorRows()
        {
            // Delegates to the base class helper with this picker and fixed arguments.
            CalculatePickerRows(colorPicker, 0, 250);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // Postponed 50 ms on the UI thread so the row count is worked out after the resize,
            // not inside the size callback.
            UIUtility.RunOnUIThreadWithDelay(50, () => CalculateColorRows());
        }
    }
}
