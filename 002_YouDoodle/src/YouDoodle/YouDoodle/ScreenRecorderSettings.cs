using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Console = DigitalRubyShared.Logger;

namespace com.digitalruby.youdoodle
{
    public enum ScreenRecorderResolution { Resolution_480p, Resolution_720p, Resolution_1080p }
}
