/*
 * Handles a tap on an action of the saved image notification, reading the file URI from
 * Intent.Data and the action from the "code" extra. If the file is missing it shows a toast.
 * Otherwise code 0 opens the file in a viewer app and code 1 deletes it from the gallery. The
 * activity finishes on every path.
 */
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
    /// Actions of the saved image notification (SaveController): code 0 views the image, code 1 deletes it
    /// </summary>
    [Activity(Label = "YouDoodle", Theme = "@style/Theme.Start", NoHistory = true)]
    public class NotificationResponseActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Uri uri = Intent.Data;
            int code = Intent.GetIntExtra("code", -1);
            // A missing file only shows a toast; a code 1 notification is still cancelled below.
            if (uri == null || uri.Path == null || !FileUtility.FileExists(uri.Path))
            {
                Toast.MakeText(this, Resource.String.problem_getting_image, ToastLength.Long).Show();
            }
            else if (code == 0)
            {
                Uri viewUri = uri;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                {
                    viewUri = Android.Support.V4.Content.FileProvider.GetUriForFile(this, "com.digitalruby.youdoodle.fileprovider", new Java.IO.File(uri.Path));
                }
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(viewUri, SaveController.MimeTypeForUri(uri));
                // GrantReadUriPermission lets the viewer open the content URI, and NewTask puts it
                // in its own task.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);
                StartActivity(intent);
            }
            else if (code == 1)
            {
                this.DeleteUriFromGallery(uri);
            }
            // Only the delete action removes the notification, using the "id" extra, which
            // defaults to 0.
            if (code == 1)
            {
                NotificationManager manager = (NotificationManager)GetSystemService(Context.NotificationService);
                manager.Cancel(Intent.GetIntExtra("id", 0));
            }
            Finish();
        }
    }
}
