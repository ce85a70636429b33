using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Console = DigitalRubyShared.Logger;

namespace com.digitalruby.youdoodle
{
}
