/*
 * Callback signature reporting which child view a picker scroll view selected, passing both views.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.digitalruby.youdoodle
{
    public delegate void PickerScrollViewSelectedView(View pickerScrollView, View selectedView);
}
