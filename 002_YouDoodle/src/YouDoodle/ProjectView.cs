/*
 * Declares a project change delegate, an interface exposing a settable Burning flag, and a
 * listener interface notified of project changes and creation.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

using Console = DigitalRubyShared.Logger;

namespace com.digitalruby.youdoodle
{
    public delegate void ProjectDidChangeDelegate(AndroidProjectView project);
    public interface IBurnable
    {
        bool Burning { get; set; }
    }
    public interface IProjectListener
    {
        void ProjectDidChange();
        void ProjectWasCreated();
    }
}
