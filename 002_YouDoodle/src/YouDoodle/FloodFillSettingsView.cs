/*
 * Flood-fill settings panel. LoadFromSettings finds the opacity slider, tolerance slider and color
 * picker, fills them from Settings and links the picked color to the tolerance slider's preview.
 * SaveToSettings writes the values back and selects the flood-fill tool.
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
    public class FloodFillSettingsView : BaseToolSettingsView
    {
        private ColorPickerScrollView colorPicker;
        private SliderWithText opacitySlider;
        private SliderWithText toleranceSlider;

        private void Initialize()
        {
        }
        
        /// <summary>
        /// After a size change, the picker rows are recomputed 50 ms later on the UI thread, with
        /// 230 here against 150 at load.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UIUtility.RunOnUIThreadWithDelay(50, () =>
            {
                CalculatePickerRows(colorPicker, 12, 230);
            });
        }

        public FloodFillSettingsView(Context context) : base(context)
        {
            Initialize();
        }

        public FloodFillSettingsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public FloodFillSettingsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public override void LoadFromSettings()
        {
            base.LoadFromSettings();
            
            this.opacitySlider = this.FindViewById<SliderWithText>(Resource.Id.sliderWithTextOpacity);
            // Opacity is stored as 0–1 and shown as a percentage, so 0.35 displays as 35;
            // SaveToSettings multiplies by 0.01 to convert back.
            opacitySlider.SetRange(0, 100, Settings.Instance.FloodFillOpacity * 100.0f);
            opacitySlider.CircleView.Visibility = Android.Views.ViewStates.Gone;
            opacitySlider.TextSuffix = "%";
            opacitySlider.RequestLayout();
            this.toleranceSlider = this.FindViewById<SliderWithText>(Resource.Id.sliderWithTextTolerance);
            toleranceSlider.TextSuffix = "%";
            toleranceSlider.SetRange(1, 99, Settings.Instance.FloodFillTolerance);

            colorPicker = this.FindViewById<ColorPickerScrollView>(Resource.Id.colorPicker);
            // Each time the highlighted color changes, the tolerance slider's circle is filled
            // with that color's image.
            colorPicker.HighlightedViewChanged += (sender, e) =>
            {
                toleranceSlider.CircleView.FillShader = TextureManager.Instance.GetFullImage<Android.Graphics.BitmapShader>(colorPicker.SelectedColor);
            };
            // Colors are populated before the rows are computed and the saved color is selected.
            colorPicker.PopulateColors();
            CalculatePickerRows(colorPicker, 12, 150);
            colorPicker.SelectedColor = Settings.Instance.FloodFillColor;
        }

        public override void SaveToSettings()
        {
            base.SaveToSettings();
            Settings.Instance.CurrentTool = DrawTool.FloodFill;
            Settings.Instance.FloodFillColor = colorPicker.SelectedColor;
            Settings.Instance.FloodFillOpacity = opacitySlider.Value * 0.01f;
            Settings.Instance.FloodFillTolerance = toleranceSlider.Value;
        }
    }
}
