/*
 * Wraps a ColorPickerView in the shared modal view container. The picker is created and added as a
 * child before the base initialization runs with a layout id of 0.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Text.Format;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    public class ColorPickerModalView : ModalView
    {
        /// <summary>
        /// The picker is added first, so it is already a child when ModalView's own initialization
        /// runs.
        /// </summary>
        protected override void Initialize(int layoutId)
        {
            ColorPicker = new ColorPickerView(Context);
            AddView(ColorPicker);

            base.Initialize(0);
        }

        public ColorPickerModalView(Context context)
            : base(context)
        {
        }

        public ColorPickerModalView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public ColorPickerModalView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Exposes the hosted picker so callers can read or configure it after construction.
        /// </summary>
        public ColorPickerView ColorPicker { get; private set; }
    }
}
