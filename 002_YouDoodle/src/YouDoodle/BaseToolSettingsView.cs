/*
 * Serves as the base vertical layout for a drawing tool's settings panel. Subclasses override
 * LoadFromSettings and SaveToSettings to move values between their controls and the shared
 * settings. Every constructor runs Initialize, which schedules LoadFromSettings 50 ms later on the
 * UI thread instead of calling it during construction, when the subclass constructor body has not
 * yet run.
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
	public class BaseToolSettingsView : LinearLayout
	{
		private void Initialize()
		{
            this.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			Orientation = Orientation.Vertical;
            this.SetClipChildren(false);
            UIUtility.RunOnUIThreadWithDelay(50, () => { LoadFromSettings(); });
        }

		/// <summary>
		/// A null picker is ignored. The picker sizes its rows against the view two levels up, and
		/// layout is requested again only when CalculateRows reports a change.
		/// </summary>
		protected void CalculatePickerRows(PickerScrollViewHorizontal c, int maxRows, int padding)
        {
            if (c == null)
            {
                return;
            }

            View parent = Parent?.Parent as View;

            if (c.CalculateRows(parent, maxRows, padding))
            {
                RequestLayout();
            }
        }

        public BaseToolSettingsView(Context context) : base(context)
		{
			Initialize();
		}

		public BaseToolSettingsView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
        }

        public BaseToolSettingsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
			Initialize();
        }

		public virtual void SaveToSettings()
        {
        }

        public virtual void LoadFromSettings()
        {
        }

		public DrawTool DrawTool { get; set; }
		
		public DrawManager DrawManager { get; set; }
	}
}
