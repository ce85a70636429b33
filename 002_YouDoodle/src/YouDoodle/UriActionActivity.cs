using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using DigitalRubyShared;

using Uri = Android.Net.Uri;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Saved image notification (SaveController): code 0 with "edit" shares the image, otherwise goes back to the app
    /// </summary>
    [Activity(Label = "YouDoodle", Theme = "@style/Theme.Start", ParentActivity = typeof(MainActivity))]
    public class UriActionActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Uri uri = Intent.Data;
            // Missing extras read as -1 and false, so an intent without them only returns to the
            // app.
            if (Intent.GetIntExtra("code", -1) == 0 && Intent.GetBooleanExtra("edit", false))
            {
                if (uri == null || uri.Path == null || !FileUtility.FileExists(uri.Path))
                {
                    Toast.MakeText(this, Resource.String.problem_getting_image, ToastLength.Long).Show();
                    Finish();
                    // The return is needed: without it the share below would run on a missing file
                    // after Finish.
                    return;
                }

                // share through the file provider, the saved file stays
                Uri shareUri = Android.Support.V4.Content.FileProvider.GetUriForFile(this, "com.digitalruby.youdoodle.fileprovider", new Java.IO.File(uri.Path));
                SaveController.Share(this, shareUri, SaveController.MimeTypeForUri(uri), Resources.GetString(Resource.String.share),
                    System.IO.Path.GetFileName(uri.Path), false);
            }
            else
            {
                // the notification's task stack has MainActivity (ParentActivity) below, it comes forward
                Finish();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // the share chooser returned
            base.OnActivityResult(requestCode, resultCode, data);
            // Finishing here keeps this activity from staying on the stack after sharing.
            Finish();
        }
    }
}
