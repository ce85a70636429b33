/*
 * Settings panel for the scissors tool, which has no controls of its own. Loading defers entirely
 * to the base class. Saving calls the base first and then makes scissors the current tool.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class ScissorsSettingsView : BaseToolSettingsView
    {
        private void Initialize()
        {
        }

        public ScissorsSettingsView(Context context) :
            base(context)
        {
            Initialize();
        }

        public ScissorsSettingsView(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            Initialize();
        }

        public ScissorsSettingsView(Context context, IAttributeSet attrs, Int32 defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        public override void LoadFromSettings()
        {
            base.LoadFromSettings();
        }

        /// <summary>
        /// The base save runs before the tool switch, so the tool is set last.
        /// </summary>
        public override void SaveToSettings()
        {
            base.SaveToSettings();

            Settings.Instance.CurrentTool = DrawTool.Scissors;
        }
    }
}
