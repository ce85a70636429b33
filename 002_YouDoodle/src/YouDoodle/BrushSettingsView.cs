/*
 * Holds the settings panel for the pencil/brush tool, with a color picker, a width slider and an
 * opacity slider. LoadFromSettings must run before anything else, because it finds the child
 * views, wires their events and loads the saved values into them. The width slider's preview
 * circle follows the picked color and the opacity. SaveToSettings writes the values back and makes
 * the brush the current tool.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class BrushSettingsView : BaseToolSettingsView
    {
        private ColorPickerScrollView fillColor;
        private SliderWithText widthSlider;
        private SliderWithText opacitySlider;

        private void Initialize()
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Row sizing is retried 50 ms after each layout pass, once the picker has real
            // dimensions; the sizing done in LoadFromSettings may run before measurement.
            UIUtility.RunOnUIThreadWithDelay(50, () => {
                CalculatePickerRows(fillColor, 12, 300);
            });
        }

        public BrushSettingsView(Context context) : base(context) { Initialize(); }
        public BrushSettingsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }
        public BrushSettingsView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }

        public override void LoadFromSettings()
        {
            base.LoadFromSettings();

            fillColor = FindViewById<ColorPickerScrollView>(Resource.Id.FillColor);
            widthSlider = FindViewById<SliderWithText>(Resource.Id.WidthSlider);
            opacitySlider = FindViewById<SliderWithText>(Resource.Id.OpacitySlider);
            // Each time the highlighted color changes, the width preview circle is refilled with
            // that color's full texture. This keeps the preview in step with textured colors as
            // well as plain ones.
            fillColor.HighlightedViewChanged += (sender, e) =>
            {
                widthSlider.CircleView.FillShader = TextureManager.Instance.GetFullImage<BitmapShader>(fillColor.SelectedColor);
            };
            // The color views must exist before the saved color is assigned, because the
            // SelectedColor setter highlights a view by index.
            fillColor.PopulateColors();
            CalculatePickerRows(fillColor, 12, 300);
            fillColor.SelectedColor = Settings.Instance.BrushFillColor;
            widthSlider.Value = Settings.Instance.BrushWidth;
            // Opacity is stored as 0–1 but shown as a percentage from 1 to 100. For example, a
            // saved 0.25 appears as 25 with a "%" suffix.
            opacitySlider.SetRange(1.0f, 100.0f, Settings.Instance.BrushOpacity * 100.0f);
            opacitySlider.CircleView.Visibility = ViewStates.Gone;
            opacitySlider.TextSuffix = "%";
            opacitySlider.RequestLayout();
            opacitySlider.ValueChanged += (sender, e) =>
            {
                // Turns the percentage into a byte alpha. For example, 50 × 2.55 = 127.5, which
                // truncates to 127, and 100 gives 255.
                widthSlider.CircleView.Opacity = (byte)(opacitySlider.Value * 2.55f);
            };
            // Sets the initial preview opacity once, because ValueChanged only covers later edits.
            widthSlider.CircleView.Opacity = (byte)(opacitySlider.Value * 2.55f);
        }

        public override void SaveToSettings()
        {
            base.SaveToSettings();
            Settings.Instance.CurrentTool = DrawTool.PencilBrush;
            Settings.Instance.BrushFillColor = fillColor.SelectedColor;
            Settings.Instance.BrushWidth = widthSlider.Value;
            // Turns the percentage back to the 0–1 range. For example, 25 becomes 0.25.
            Settings.Instance.BrushOpacity = (opacitySlider.Value * 0.01f);
        }
    }
}
