/*
 * Provides the eye dropper's settings panel, which has no controls. It loads nothing, and saving
 * only makes the eye dropper the current tool in Settings.Instance.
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
	public class EyeDropperSettingsView : BaseToolSettingsView
	{
        private void Initialize()
		{
        }

        public EyeDropperSettingsView(Context context) : base(context)
		{
			Initialize();
		}

		public EyeDropperSettingsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public EyeDropperSettingsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

		public override void LoadFromSettings()
        {
            base.LoadFromSettings();
        }

		public override void SaveToSettings()
        {
            base.SaveToSettings();
            // Applying this panel switches the tool. The picked colour is handled by the eye
            // dropper's ColorChanged event.
            Settings.Instance.CurrentTool = DrawTool.EyeDropper;
        }
	}
}
