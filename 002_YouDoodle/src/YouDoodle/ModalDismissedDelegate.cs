/*
 * Callback signature for a modal view closing, where cancel is true when it closed without
 * confirmation.
 */
using Android.Views;

namespace com.digitalruby.youdoodle
{
    public delegate void ModalDismissedDelegate(View modal, bool cancel);
}
