using System;
using System.Threading.Tasks;
using System.IO;

using DigitalRubyShared;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Widget;

using Java.IO;

using AndroidPath = System.IO.Path;
using Color = Android.Graphics.Color;
using Uri = Android.Net.Uri;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Saves, shares and announces drawings. The only state is lastSavedUri, shared by every
    /// caller.
    /// </summary>
    public static class SaveController
    {
        /// <summary>
        /// File saved for a share with cleanup, to be deleted by CleanupLastSave. Null when there
        /// is nothing to delete.
        /// </summary>
        private static Uri lastSavedUri;

        /// <summary>
        /// Posts a notification with view, delete and share actions for the saved file, then shows
        /// a toast. The uri must be a file uri whose Path is the saved file.
        /// </summary>
        private static void ShowNotification(Activity activity, Uri uri)
        {
            string title = activity.Resources.GetString(Resource.String.savesucceeded_title);
            string text = string.Format(activity.Resources.GetString(Resource.String.savesucceeded), AndroidPath.GetFileName(uri.Path));

            // build the notification
            Notification.Builder builder = new Notification.Builder(activity);
            builder.SetSmallIcon(Android.Resource.Drawable.IcMenuGallery);
            builder.SetContentTitle(title);
            builder.SetContentText(text);
            // Each notification gets a random id, so several saves can be shown at once. Only the
            // delete action carries this id.
            int notificationId = new System.Random().Next(0, int.MaxValue);

            // view action
            Intent viewIntent = new Intent(activity, typeof(NotificationResponseActivity));
            viewIntent.SetData(uri);
            viewIntent.PutExtra("code", 0);
            // A PendingIntent is reused when the request code, target and data uri all match.
            // UpdateCurrent then refreshes its extras. A different uri gives a separate
            // PendingIntent.
            builder.AddAction(Android.Resource.Drawable.IcMenuShare, activity.Resources.GetString(Resource.String.view), PendingIntent.GetActivity(activity, 0, viewIntent, PendingIntentFlags.UpdateCurrent));

            // delete action
            Intent deleteIntent = new Intent(activity, typeof(NotificationResponseActivity));
            deleteIntent.SetData(uri);
            deleteIntent.PutExtra("code", 1);
            deleteIntent.PutExtra("id", notificationId);
            builder.AddAction(Android.Resource.Drawable.IcDelete, activity.Resources.GetString(Resource.String.delete), PendingIntent.GetActivity(activity, 1, deleteIntent, PendingIntentFlags.UpdateCurrent));

            // share
            Intent doEditPageIntent = new Intent(activity, typeof(UriActionActivity));
            doEditPageIntent.SetData(uri);
            doEditPageIntent.PutExtra("code", 0);
            doEditPageIntent.PutExtra("edit", true);
            builder.AddAction(Android.Resource.Drawable.IcMenuEdit, activity.Resources.GetString(Resource.String.share), PendingIntent.GetActivity(activity, 0, doEditPageIntent, PendingIntentFlags.UpdateCurrent));

            // go to edit page on content click
            Intent editPageIntent = new Intent(activity, typeof(UriActionActivity));
            editPageIntent.SetData(uri);
            editPageIntent.PutExtra("code", 1);
            builder.SetPriority(Notification.PriorityHigh);
            builder.SetVibrate(new long[] { });
            TaskStackBuilder builder2 = TaskStackBuilder.Create(activity);
            // The parent stack makes back from UriActionActivity go to its declared parent, not
            // out of the app.
            builder2.AddParentStack(Java.Lang.Class.FromType(typeof(UriActionActivity)));
            builder2.AddNextIntent(editPageIntent);
            PendingIntent pendingIntent = builder2.GetPendingIntent(0, PendingIntentFlags.UpdateCurrent);
            builder.SetContentIntent(pendingIntent);

            // launch the notification
            NotificationManager mgr = (NotificationManager)activity.GetSystemService(Context.NotificationService);
            Android.App.Notification notification = builder.Build();
            mgr.Notify(notificationId, notification);

            // make a toast
            Toast saveToast = Toast.MakeText(activity, title, ToastLength.Long);
            saveToast.SetGravity(Android.Views.GravityFlags.Top, 0, 0);
            saveToast.Show();
        }

        /// <summary>
        /// Returns src itself when the text would be wider than half the image, otherwise the drawn
        /// copy. Callers cannot assume a new bitmap.
        /// </summary>
        public static Bitmap AddWatermark(Bitmap src, string watermark, bool addBackground)
        {
            // add a watermark
            int w = src.Width, h = src.Height;
            Paint boxPaint = new Paint();
            boxPaint.Color = new Color(0, 0, 0, 150);
            Bitmap result = Bitmap.CreateBitmap(src);   // copy image
            Canvas canvas = new Canvas(result);
            Paint paint = new Paint(PaintFlags.AntiAlias);
            paint.Color = Color.White;
            Typeface fontType = FontController.Instance.GetFont(WatermarkTypefaceName);
            if (fontType != null)
            {
                paint.SetTypeface(fontType);
            }
            // Text height is 3.5% of the longer side, e.g. 1920x1080 gives 67 px.
            paint.TextSize = (int)(Math.Max(src.Width, src.Height) * 0.035f);

            // get width
            Rect bounds = new Rect();
            paint.GetTextBounds(watermark, 0, watermark.Length, bounds);
            // E.g. on a 1080 px wide image, text wider than 540 px is skipped.
            if (bounds.Width() > (src.Width * 0.5f))
            {
                // too big
                return src;
            }

            if (addBackground)
            {
                // The box reaches the bottom-right corner and is 30 px wider and taller than the
                // text, leaving the 15 px margin used below on every side.
                float l = w - bounds.Width() - 30.0f, r = w, b = h;
                float t = h - bounds.Height() - 30.0f;
                canvas.DrawRect(l, t, r, b, boxPaint);
            }

            // draw watermark
            paint.SetStyle(Paint.Style.Fill);
            paint.SetShadowLayer(4, 0, 0, Color.Black);
            paint.Alpha = 200;
            // y is the baseline, so descenders can reach into the 15 px bottom margin.
            canvas.DrawText(watermark, w - bounds.Width() - 15, h - 15, paint);

            return result;
        }

        /// <summary>
        /// Offers jpg, png and video. Only jpg and png call action, with the bitmap and its mime
        /// type. action may be null.
        /// </summary>
        public static void GetBitmap(Activity activity, AndroidProjectView projectView,
            Action<Bitmap, string> action)
        {
            // show different actions
            AlertDialog.Builder alert = new AlertDialog.Builder(activity);
            alert.SetTitle(Resource.String.selectfiletype);
            alert.SetItems(new string[] { activity.Resources.GetString(Resource.String.jpg), activity.Resources.GetString(Resource.String.png),
                activity.Resources.GetString(Resource.String.video)}, (sender, args) =>
            {
                if (args.Which == 0)
                {
                    // jpg
                    Bitmap bmp = projectView.GetBitmap();
                    if (action != null)
                    {
                        action(bmp, "image/jpeg");
                    }
                }
                else if (args.Which == 1)
                {
                    // png
                    Bitmap bmp = projectView.GetBitmap();
                    if (action != null)
                    {
                        action(bmp, "image/png");
                    }
                }
            });
            // Show is posted to the UI thread, so this may be called from other threads.
            activity.RunOnUiThread(() =>
            {
                alert.Show();
            });
        }

        /// <summary>
        /// Writes the bitmap to a new file and returns its file uri, or null when writing failed. A
        /// null fileName gives a timestamped name. Any mime type other than image/png is saved as
        /// jpeg.
        /// </summary>
        public static async Task<Uri> SaveBitmap(Activity activity, Bitmap bitmap, string fileName, string mimeType)
        {
            ProgressDialog progress = ProgressDialog.Show(activity, activity.Resources.GetString(Resource.String.creatingfile), string.Empty);
            bool isPng = mimeType.Equals("image/png", StringComparison.OrdinalIgnoreCase);
            Java.IO.File f = FileForSharing(fileName, (isPng ? ".png" : ".jpg"));
            string watermarkText = activity.PackageManager.GetApplicationLabel(activity.ApplicationInfo);

            // save the file to disk in the background
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    if (ShowWatermark)
                    {
                        // Only the local bitmap is replaced. The caller's bitmap is drawn on only
                        // if AddWatermark returned a copy.
                        bitmap = AddWatermark(bitmap, watermarkText, false);
                    }
                    using (Stream stream = FileUtility.CreateFile(f.AbsolutePath))
                    {
                        if (isPng)
                        {
                            // PNG is lossless, so the quality argument is ignored for it.
                            bitmap.Compress(Bitmap.CompressFormat.Png, 20, stream);
                        }
                        else
                        {
                            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    UIUtility.ShowError(ex, activity.Resources.GetString(Resource.String.savefailed));
                    // A null f tells the return below that the save failed. It is read only after
                    // the await completes.
                    f = null;
                }
            });

            // save the file and generate a uri for it, or null if it could not be saved
            progress.Dismiss();

            return (f == null ? null : Uri.FromFile(f));
        }

        public static void Share(Activity activity, AndroidProjectView projectView)
        {
            GetBitmap(activity, projectView, async (bitmap, mimeType) =>
            {
                // A failed save yields a null uri, which Share ignores.
                Uri uri = await SaveBitmap(activity, bitmap, null, mimeType);
                Share(activity, uri, mimeType,
                    activity.Resources.GetString(Resource.String.sharedrawing), null, true);
            });
        }

        /// <summary>
        /// async void: callers cannot await this or observe its exceptions.
        /// </summary>
        public static async void Share(Activity activity, Bitmap bitmap, string mimeType)
        {
            Uri uri = await SaveBitmap(activity, bitmap, null, mimeType);
            Share(activity, uri, mimeType, activity.Resources.GetString(Resource.String.sharedrawing), null, true);
        }

        /// <summary>
        /// Share a uri from your app
        /// </summary>
        /// <param name="activity">Activity</param>
        /// <param name="uri">Uri</param>
        /// <param name="mimeType">Mime type</param>
        /// <param name="shareDialogTitle">Dialog title</param>
        /// <param name="fileName">File name, can be null to leave as is</param>
        /// <param name="cleanup">If true, the file will be deleted once it is shared</param>
        public static void Share(Activity activity, Uri uri, string mimeType, string shareDialogTitle, string fileName, bool cleanup)
        {
            Uri sendUri;

            // A null uri, e.g. from a failed save, shares nothing.
            if (uri == null)
            {
                return;
            }

            if (cleanup)
            {
                // A file uri cannot be handed to other apps, so it is wrapped in a content uri.
                // The authority must match the app's FileProvider. The raw uri is kept for
                // CleanupLastSave.
                sendUri = Android.Support.V4.Content.FileProvider.GetUriForFile(activity, "com.digitalruby.youdoodle.fileprovider", new Java.IO.File(uri.Path));
                lastSavedUri = uri;
            }
            else
            {
                sendUri = uri;
                // Clearing this means an earlier temporary file is no longer deleted by
                // CleanupLastSave.
                lastSavedUri = null;
            }
            Intent intent = new Intent(Intent.ActionSend);
            string filePart = (string.IsNullOrWhiteSpace(fileName) ? AndroidPath.GetFileName(uri.Path) : fileName);
            string subject = string.Format(activity.Resources.GetString(Resource.String.shareraw), activity.PackageManager.GetApplicationLabel(activity.ApplicationInfo));
            intent.SetType(mimeType);
            // The receiving app needs this to read the content uri.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.PutExtra(Intent.ExtraTitle, filePart);
            intent.PutExtra(Intent.ExtraSubject, subject);
            intent.PutExtra(Intent.ExtraStream, sendUri);
            Intent chooser = Intent.CreateChooser(intent, shareDialogTitle);
            // The request code routes the chooser result back to IntentController.
            activity.StartActivityForResult(chooser, IntentController.CodeSharePhoto);
        }

        public static void Save(Activity activity, AndroidProjectView projectView, Action completion)
        {
            GetBitmap(activity, projectView, (bitmap, mimeType) =>
            {
                string ext = (mimeType.Equals("image/png", StringComparison.OrdinalIgnoreCase) ? ".png" : ".jpg");
                // This file only supplies the suggested name. The user's answer is passed to
                // SaveBitmap, which builds the real path.
                Java.IO.File f = FileForSharing(null, ext);
                UIUtility.AskForFileName(activity.Resources.GetString(Resource.String.savefile), f.Name, async (fileName) =>
                {
                    Uri uri = await SaveBitmap(activity, bitmap, fileName, mimeType);
                    // Nothing is scanned, completed or notified when the save failed.
                    if (uri == null)
                    {
                        return;
                    }
                    activity.Scan(uri.Path);
                    if (completion != null)
                    {
                        completion();
                    }
                    ShowNotification(activity, uri);
                });
            });
        }

        /// <summary>
        /// An empty name becomes "youdoodle-" plus a timestamp. Any folder or extension in the name
        /// is dropped and replaced, e.g. "a/pic.png" with ".jpg" gives "pic.jpg". External storage
        /// is used when its folder exists. The file itself is not created.
        /// </summary>
        public static Java.IO.File FileForSharing(string fileName, string extension)
        {
            fileName = (string.IsNullOrWhiteSpace(fileName) ? ("youdoodle-" + Extensions.DateTimeStringForFile(System.DateTime.Now)) : fileName);
            fileName = AndroidPath.GetFileNameWithoutExtension(fileName);

            if (FileUtility.FolderExists(BaseActivity.ExternalStorageDirectory))
            {
                return new Java.IO.File(BaseActivity.ExternalStorageDirectory + Java.IO.File.Separator + fileName + extension);
            }
            else
            {
                return new Java.IO.File(BaseActivity.InternalStorageDirectory + Java.IO.File.Separator + fileName + extension);
            }
        }

        /// <summary>
        /// Deletes only the file of the last share with cleanup. A second call does nothing.
        /// </summary>
        public static void CleanupLastSave(Activity activity)
        {
            if (lastSavedUri != null)
            {
                // delete the last temporary file we saved for sharing
                activity.DeleteUriFromGallery(lastSavedUri);
                lastSavedUri = null;
            }
        }

        public static string MimeTypeForUri(Android.Net.Uri uri)
        {
            string uriString = uri.ToString();
            // With no dot, LastIndexOf gives -1 and pos 0, so the whole string is compared and
            // falls through to jpeg. The match ignores case, e.g. ".Png" gives png.
            int pos = uriString.LastIndexOf('.') + 1;
            string ext = uriString.Substring(pos).ToUpperInvariant();
            if (ext == "MP4")
            {
                // .mp4
                return "video/mp4";
            }
            else if (ext == "PNG")
            {
                // .png
                return "image/png";
            }
            else
            {
                // .jpg or some other unsupported type
                return "image/jpeg";
            }
        }

        /// <summary>
        /// Read from the background save task, so changes while saving may or may not apply to that
        /// save.
        /// </summary>
        public static string WatermarkTypefaceName = "ChalkboardSE-Light.ttf";
        public static bool ShowWatermark = true;
    }
}
