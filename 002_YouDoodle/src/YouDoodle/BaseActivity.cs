/*
 * Base activity that sets up storage paths, device metrics and API client settings once per
 * process, and tracks which activity and root view the shared UI helpers use. OnCreate resolves
 * the working Uri, records the current UI helper targets and runs the one-time setup. OnResume
 * points those helpers at this activity, and Finish restores the recorded ones. Subclasses end
 * their work through SaveBitmapsAndFinish. It either writes bitmaps to their Uris as PNG files or
 * hands them over in a static array, then returns the result intent.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Net;

using Java.IO;
using Java.Util;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

using File = Java.IO.File;

namespace com.digitalruby.youdoodle
{
    public abstract class BaseActivity : Activity
    {
        public const string UseDirectBitmapsKey = "com.digitalruby.youdoodle.usedirectbitmaps";
        /// <summary>
        /// Intent extra that carries the second output Uri when more than one bitmap is saved.
        /// </summary>
        public const string SecondUriKey = "com.digitalruby.youdoodle.seconduri";

        /// <summary>
        /// Set in OnCreate from the first non-null of the intent data, the MediaStore output extra
        /// and the import controller's file Uri.
        /// </summary>
        public Android.Net.Uri Uri { get; private set; }
        public virtual bool ShowActionBar { get { return false; } }
        public static string ExternalStorageDirectory { get; private set; }
        public static string InternalStorageDirectory { get; private set; }

        /// <summary>
        /// Static, so SetupGlobals runs once per process, not once per activity.
        /// </summary>
        private static bool initialized;
        private Activity previousActivity;
        private ViewGroup previousRootView;

        protected bool UseDirectBitmaps { get; private set; }

        /// <summary>
        /// Filled instead of writing files when the launching intent sets UseDirectBitmapsKey; the
        /// receiving code reads the bitmaps from here.
        /// </summary>
        internal static Bitmap[] directBitmaps;

        /// <summary>
        /// Each path is computed only while its static is still null and always ends with a
        /// separator, so callers can append file names directly; a failure is logged and leaves
        /// that path null.
        /// </summary>
        private void PopulateExternalStorageDirectory()
        {
            try
            {
                if (ExternalStorageDirectory == null)
                {
                    File directory = Android.OS.Environment.GetExternalStoragePublicDirectory(PackageName);
                    directory.Mkdirs();
                    ExternalStorageDirectory = directory.AbsolutePath;
                    if (!ExternalStorageDirectory.EndsWith(Java.IO.File.Separator))
                    {
                        ExternalStorageDirectory += Java.IO.File.Separator;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error creating external storage folder: {0}", ex);
            }

            try
            {
                if (InternalStorageDirectory == null)
                {
                    // Creates a "files" subfolder, but the stored path is FilesDir itself.
                    new File(FilesDir, "files").Mkdirs();
                    InternalStorageDirectory = FilesDir.AbsolutePath;
                    if (!InternalStorageDirectory.EndsWith(Java.IO.File.Separator))
                    {
                        InternalStorageDirectory += Java.IO.File.Separator;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error creating internal storage folder: {0}", ex);
            }
        }

        private void SetupGlobals()
        {
            SetupDeviceInfo();

            // Needs the device info above, because the points-to-pixels conversion runs after
            // SetupDeviceInfo.
            UIUtility.LeftMargin = (int)UIUtility.PointsToPixels(10.0f);

            Injections.Initialize();
            FontController.Instance.Initialize(Resources);

            PackageInfo info = PackageManager.GetPackageInfo(PackageName, 0);

            YouDoodleApi.BaseApiUrl = "http://drawing-service.example/api/";
            Logger.WriteLine("You Doodle API URL: {0}", YouDoodleApi.BaseApiUrl);
            System.Net.Http.HttpClient shortTimeoutClient = new System.Net.Http.HttpClient { Timeout = YouDoodleApi.DefaultTimeoutShort };
            System.Net.Http.HttpClient longTimeoutClient = new System.Net.Http.HttpClient { Timeout = YouDoodleApi.DefaultTimeoutLong };
            YouDoodleApi.SetClients(shortTimeoutClient, longTimeoutClient);
            // Produces a string such as "package v1.2;Android;Device=model;OS=sdk".
            YouDoodleApi.UserAgent = info.PackageName + " v" + info.VersionName + ";Android;Device=" + Android.OS.Build.Model + ";OS=" + Android.OS.Build.VERSION.Sdk;
            string lang = Locale.Default.Language;
            // "fr" becomes "fr;en", so English is the fallback, while "en" stays "en"; an empty
            // language gives ";en", which the trim reduces to "en".
            YouDoodleApi.Language = (lang + (lang.Equals("en", StringComparison.OrdinalIgnoreCase) ? string.Empty : ";en")).Trim(new char[] { ';', ' ' });
            YouDoodleApi.CachePath = CacheDir.AbsolutePath + File.Separator + "YouDoodleApi";
            YouDoodleApi.ErrorHandler = (ex) => { UIUtility.ShowError(ex, string.Empty); };
        }

        private void SetupDeviceInfo()
        {
            Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(metrics);
            DisplayMetricsDensity density = metrics.DensityDpi;
            DeviceInfo.UnitMultiplier = (int)density;
            DeviceInfo.PixelsPerInch = (int)density;
            // A density below 1 falls back to 200 for both values, so later unit math never uses
            // zero.
            if (DeviceInfo.PixelsPerInch < 1)
            {
                const int PixelsPerInch = 200;
                DeviceInfo.UnitMultiplier = DeviceInfo.PixelsPerInch = PixelsPerInch;
            }
            DeviceInfo.ScreenScale = Resources.DisplayMetrics.Density;
            DeviceInfo.ScreenMinDimensionPx = Math.Min(metrics.WidthPixels, metrics.HeightPixels);
            DeviceInfo.ScreenMaxDimensionPx = Math.Max(metrics.WidthPixels, metrics.HeightPixels);
            // Converts pixels to density-independent units, for example 1080 px at scale 3.0 gives
            // 360.
            DeviceInfo.ScreenMinDimension = (int)(DeviceInfo.ScreenMinDimensionPx / DeviceInfo.ScreenScale);
            DeviceInfo.ScreenMaxDimension = (int)(DeviceInfo.ScreenMaxDimensionPx / DeviceInfo.ScreenScale);
            DeviceInfo.HasMicrophone = PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureMicrophone);
        }

        private void HideActionBar()
        {
            // Runs from OnCreate, before any content view is set, as Android requires for window
            // features; the bar is hidden unless a subclass overrides ShowActionBar.
            RequestWindowFeature(WindowFeatures.ActionBar);
            if (ShowActionBar)
            {
                return;
            }

            if (ActionBar != null)
            {
                ActionBar.Hide();
            }
        }

        protected async Task SaveBitmapsAndFinish(Android.Graphics.Bitmap[] bitmaps, Android.Net.Uri[] uris)
        {
            await SaveBitmapsAndFinish(null, bitmaps, uris);
        }

        /// <summary>
        /// Throws when the two arrays differ in length; uris must be non-empty because uris[0]
        /// becomes the default result data. Bitmap i is written to the path of uris[i].
        /// </summary>
        protected async Task SaveBitmapsAndFinish(Intent result, Android.Graphics.Bitmap[] bitmaps, Android.Net.Uri[] uris)
        {
            if (bitmaps.Length != uris.Length)
            {
                throw new InvalidOperationException("Bitmaps and uri array length must be identical");
            }
            result = result ?? new Intent(null, uris[0]);

            if (UseDirectBitmaps)
            {
                // No files are written and no progress dialog is shown in this mode.
                directBitmaps = bitmaps;
            }
            else
            {
                var dlg = ProgressDialog.Show(this, Resources.GetString(Resource.String.wait_saving), string.Empty);

                try
                {
                    for (int i = 0; i < bitmaps.Length; i++)
                    {
                        if (i == 1)
                        {
                            // if secondary uri and bitmap are available, return the main result to the caller
                            result.PutExtra(BaseActivity.SecondUriKey, uris[1]);
                        }
                        // Only the Uri's Path is used, so file-backed Uris are expected.
                        using (System.IO.Stream s = FileUtility.CreateFile(uris[i].Path))
                        {
                            // PNG is lossless, so Android ignores the quality value of 20.
                            await bitmaps[i].CompressAsync(Bitmap.CompressFormat.Png, 20, s);
                        }
                    }
                }
                finally
                {
                    // Dismissed even when a write fails; the exception then propagates, so
                    // SetResult and Finish are skipped.
                    dlg.Dismiss();
                }
            }

            SetResult(Result.Ok, result);

            Finish();
        }

        #region Activity

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Logger.WriteLine("Destroying activity {0}", this);
        }

        /// <summary>
        /// async void because the override must return void; exceptions from HandleImport are not
        /// observed by the caller.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            switch (requestCode)
            {
                case Globals.RequestCodeCrop:
                case Globals.RequestCodeDraw:
                case Globals.RequestCodeGallery:
                case Globals.RequestCodeImageEditor:
                case Globals.RequestCodeTwitter:
                case Globals.RequestCodeFacebook:
                case Globals.RequestCodeTumblr:
                case Globals.RequestCodeText:
                    // Every import-style request code goes to one shared handler, which receives
                    // the raw result code and data.
                    await IntentController.Instance.HandleImport(requestCode, resultCode, data);
                    break;

                case Globals.RequestCodeSave:
                    // After a save activity returns, the last save is cleaned up before a
                    // full-screen ad is shown.
                    SaveController.CleanupLastSave(this);
                    AdController.Instance.ShowFullScreenAd();
                    break;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Storage paths are filled before SetupGlobals, and before any subclass code runs
            // after base.OnCreate.
            PopulateExternalStorageDirectory();
            HideActionBar();
            Uri = Intent?.Data;
            Uri = Uri ?? Intent?.GetParcelableExtra(MediaStore.ExtraOutput) as Android.Net.Uri;
            Uri = Uri ?? IntentController.Instance.FileUri;
            // Only the first activity claims the helpers here; later activities take them over in
            // OnResume.
            UIUtility.Activity = UIUtility.Activity ?? this;
            UIUtility.DefaultContainer = UIUtility.DefaultContainer ?? Window.DecorView as ViewGroup;
            UseDirectBitmaps = Intent?.GetBooleanExtra(UseDirectBitmapsKey, false) ?? false;
            // Recorded after the null-coalescing above, so this holds the activity and view active
            // at creation, or this one for the first activity. Finish restores them.
            previousActivity = UIUtility.Activity;
            previousRootView = UIUtility.DefaultContainer;
            if (!initialized)
            {
                initialized = true;
                SetupGlobals();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Settings are reloaded from disk on every resume, so changes made by another activity
            // are picked up.
            DigitalRubyShared.YouDoodle.Settings.Instance.LoadFromPath();
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                // Before Lollipop the maximum image size is forced to 1024 and replaces any loaded
                // value.
                DigitalRubyShared.YouDoodle.Settings.Instance.MaxImageSize = 1024;
            }
            UIUtility.Activity = this;
            UIUtility.DefaultContainer = Window.DecorView as ViewGroup;
        }

        public override void Finish()
        {
            // Hands the shared UI helpers back to the activity that was current when this one was
            // created.
            UIUtility.Activity = previousActivity;
            UIUtility.DefaultContainer = previousRootView;
            base.Finish();
        }

        #endregion
    }

    public class CropActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }

    public class DrawActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
