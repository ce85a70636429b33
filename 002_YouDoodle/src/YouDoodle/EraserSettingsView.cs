/*
 * Provides the eraser's settings panel, with a single width slider. LoadFromSettings copies
 * Settings.Instance.EraserWidth into the slider, and SaveToSettings writes the slider back and
 * makes the eraser the current tool. Both need a SliderWithText child with the id Width.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
	public class EraserSettingsView : BaseToolSettingsView
	{
        private void Initialize()
		{
		}

		public EraserSettingsView(Context context) : base(context)
		{
			Initialize();
        }

        public EraserSettingsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public EraserSettingsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

		public override void LoadFromSettings()
        {
            base.LoadFromSettings();
            FindViewById<SliderWithText>(Resource.Id.Width).Value = Settings.Instance.EraserWidth;
        }

		public override void SaveToSettings()
        {
            base.SaveToSettings();
            // Saving this panel also switches the current tool to the eraser.
            Settings.Instance.CurrentTool = DrawTool.Eraser;
            Settings.Instance.EraserWidth = FindViewById<SliderWithText>(Resource.Id.Width).Value;
        }
	}
}
