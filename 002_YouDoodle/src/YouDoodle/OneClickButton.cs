/*
 * Two button types that disable themselves for one second on each click so that repeated taps are
 * ignored. The click handlers run while the button is disabled. The delayed re-enable only touches
 * the button if its native handle still exists, and it ignores any exception.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Button that can only be clicked once per 1 second, prevents accidental double clicks due to lag
    /// </summary>
    public class OneClickButton : Button
    {
        public override bool PerformClick()
        {
            // Disabled before the base call, so the click handlers run while the button is already
            // disabled and further clicks are ignored.
            Enabled = false;
            bool ret = base.PerformClick();
            // The delayed action captures this local reference to the button.
            OneClickButton b = this;
            UIUtility.RunOnUIThreadWithDelay(1000, () =>
            {
                try
                {
                    // A zero handle means the managed wrapper no longer refers to a native view,
                    // so there is nothing to enable.
                    if (b.Handle != IntPtr.Zero)
                    {
                        b.Enabled = true;
                    }
                }
                catch
                {
                }
            });
            return ret;
        }

        public OneClickButton(Context context) : base(context) { Initialize(); }
        public OneClickButton(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public OneClickButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        private void Initialize() { }
    }

    /// <summary>
    /// Button that can only be clicked once per 1 second, prevents accidental double clicks due to lag
    /// </summary>
    public class OneClickImageButton : ImageButton
    {
        public override bool PerformClick()
        {
            // Same sequence as OneClickButton: disable first, run the click, and re-enable after
            // 1000 ms if the native handle still exists.
            Enabled = false;
            bool ret = base.PerformClick();
            OneClickImageButton b = this;
            UIUtility.RunOnUIThreadWithDelay(1000, () =>
                {
                    try
                    {
                        if (b.Handle != IntPtr.Zero)
                        {
                            b.Enabled = true;
                        }
                    }
                    catch
                    {
                    }
                });
            return ret;
        }

        public OneClickImageButton(Context context) : base(context) { Initialize(); }
        public OneClickImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public OneClickImageButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        private void Initialize() { }
    }
}
