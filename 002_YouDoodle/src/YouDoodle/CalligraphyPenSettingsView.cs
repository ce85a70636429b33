/*
 * Settings panel for the calligraphy pen. It loads the saved fill color and width from
 * Settings.Instance into a color picker and a width slider. On save it writes them back and makes
 * the calligraphy pen the current tool. The child views are only looked up in LoadFromSettings, so
 * that must run before SaveToSettings uses them.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class CalligraphyPenSettingsView : BaseToolSettingsView
    {
        private ColorPickerScrollView fillColor;
        private SliderWithText slider;

        private void Initialize()
        {
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // After a 50 ms delay, the picker rows are recomputed for the new size with the same
            // arguments LoadFromSettings uses.
            UIUtility.RunOnUIThreadWithDelay(50, () =>
            {
                CalculatePickerRows(fillColor, 12, 150);
            });
        }

        public CalligraphyPenSettingsView(Context context) : base(context)
        {
            Initialize();
        }
        public CalligraphyPenSettingsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
        public CalligraphyPenSettingsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public override void LoadFromSettings()
        {
            base.LoadFromSettings();
            fillColor = FindViewById<ColorPickerScrollView>(Resource.Id.CalligraphyPenFillColor);
            slider = FindViewById<SliderWithText>(Resource.Id.CalligraphyPenWidth);
            // The slider runs from 0 up to its own configured maximum and starts at the saved
            // width.
            slider.SetRange(0, slider.MaximumValue, Settings.Instance.CalligraphyPenWidth);
            // The handler is attached before the colors are populated and the saved color is
            // selected. Any highlight change raised during those steps therefore already updates
            // the slider's preview circle with the selected color's texture.
            fillColor.HighlightedViewChanged += (object sender, EventArgs e) =>
            {
                slider.CircleView.FillShader = TextureManager.Instance.GetFullImage<BitmapShader>(fillColor.SelectedColor);
            };
            fillColor.PopulateColors();
            CalculatePickerRows(fillColor, 12, 150);
            fillColor.SelectedColor = Settings.Instance.CalligraphyPenFillColor;
        }
        public override void SaveToSettings()
        {
            base.SaveToSettings();
            Settings.Instance.CurrentTool = DigitalRubyShared.DrawTool.CalligraphyPen;
            Settings.Instance.CalligraphyPenFillColor = fillColor.SelectedColor;
            Settings.Instance.CalligraphyPenWidth = slider.Value;
        }
    }
}
