/*
 * Sets up the app process. On creation it replaces the platform's default typeface families with
 * one bundled font through reflection. It also offers static helpers that report the free and
 * total bytes of a folder's file system, or -1 when the folder does not exist.
 */
using System;
using System.IO;
using System.Runtime;

using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Security;
using Android.Graphics;
using Android.Content;
using Android.Util;

using DigitalRubyShared;
using File = Java.IO.File;
using StatFs = Android.OS.StatFs;

namespace com.digitalruby.youdoodle
{
    [Application(Theme = "@style/MyTheme")]
    public class YouDoodleApplication : Application
    {
        public YouDoodleApplication()
        {
        }

        public YouDoodleApplication(IntPtr javaReference, JniHandleOwnership o)
            : base(javaReference, o)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // https://forums.xamarin.com/discussion/20521/xamarin-android-style-to-set-the-default-font
            FontsOverride.SetDefaultFont(this, "DEFAULT", "Fonts/Helvetica.ttf");
            // Each family name is the name of a static field on Typeface, and the same asset is
            // loaded again for each one.
            FontsOverride.SetDefaultFont(this, "MONOSPACE", "Fonts/Helvetica.ttf");
            FontsOverride.SetDefaultFont(this, "SERIF", "Fonts/Helvetica.ttf");
            FontsOverride.SetDefaultFont(this, "SANS_SERIF", "Fonts/Helvetica.ttf");
        }

        public static long GetFreeSpace(string path)
        {
            if (!FileUtility.FolderExists(path))
            {
                // folder does not exist, edge case out so that we return -1
                return -1;
            }

            // StatFs reads the file system that holds path, and AvailableBytes counts the bytes
            // that apps can use there.
            StatFs stat = new StatFs(path);
            return stat.AvailableBytes;
        }

        public static long GetTotalSpace(string path)
        {
            if (!FileUtility.FolderExists(path))
            {
                // folder does not exist, edge case out so that we return -1
                return -1;
            }

            StatFs stat = new StatFs(path);
            return stat.TotalBytes;
        }

        private static class FontsOverride
        {
            public static void SetDefaultFont(Context context, string staticTypefaceFieldName, string fontAssetName)
            {
                Android.Graphics.Typeface regular = Android.Graphics.Typeface.CreateFromAsset(context.Assets, fontAssetName);
                ReplaceFont(staticTypefaceFieldName, regular);
            }

            private static void ReplaceFont(string staticTypefaceFieldName, Android.Graphics.Typeface newTypeface)
            {
                try
                {
                    // The field is looked up on the Typeface class, made accessible past its
                    // access modifier and set statically with null as the instance. A missing
                    // field or a failed access is printed and ignored, leaving that family
                    // unchanged.
                    Java.Lang.Reflect.Field staticField = newTypeface.Class.GetDeclaredField(staticTypefaceFieldName);
                    staticField.Accessible = true;
                    staticField.Set(null, newTypeface);
                }
                catch (Exception e)
                {
                    // eat this tbh, it doesn't matter
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
