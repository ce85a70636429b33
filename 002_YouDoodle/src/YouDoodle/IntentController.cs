/*
 * Singleton that starts Android activities for picking, framing or filtering images and for screen
 * recording, and turns their results into ImportResult callbacks. ImportPhoto launches an activity
 * with props.Code as the request code and pushes the props onto a stack. HandleImport, given the
 * activity result, pops the most recent props and loads one or two bitmaps. These come either from
 * content URIs, copied into one scratch file and then decoded downsampled, orientation-corrected
 * and resized, or from BaseActivity.directBitmaps handed over in memory. When ShowEditor is set, a
 * single image goes through a CropView before props.ImportAction is called. Record drives a lazily
 * created ScreenRecorder through a settings view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.Hardware.Camera2;
using Android.Hardware.Display;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.IO;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

using Uri = Android.Net.Uri;

namespace com.digitalruby.youdoodle
{
    public class IntentController
    {
        public const int CodeSelectPhotoForeground = 100;
        /// <summary>
        /// CodeFirst and CodeLast bound the request codes HandleImport treats as imports.
        /// CodeRecordScreen (108) lies inside that range, which is why HandleImport checks it
        /// first.
        /// </summary>
        private const int CodeFirst = 100;
        public const int CodeSelectPhotoBackground = 101;
        public const int CodeSharePhoto = 102;
        public const int CodeSelectPhotoOther = 103;
        public const int CodeSelectPhotoColor = 104;
        public const int CodeFrame = 105;
        public const int CodeFilterForeground = 106;
        public const int CodeFilterBackground = 107;
        public const int CodeRecordScreen = 108;
        private const int CodeLast = 108;

        private static readonly IntentController instance = new IntentController();

        /// <summary>
        /// One scratch file shared by every import. Camera apps are asked to write to it through
        /// FileUri, and picked content is copied into it before decoding.
        /// </summary>
        private readonly File file;
        /// <summary>
        /// Last in, first out: each ImportPhoto pushes, and each import result pops the top entry,
        /// whichever launch that result came from.
        /// </summary>
        private readonly List<ImportProperties> stack = new List<ImportProperties>();

        private ScreenRecorder screenRecorder;

        private IntentController()
        {
            // The file name is appended with no separator, so ExternalStorageDirectory must
            // already end with one.
            string path = BaseActivity.ExternalStorageDirectory + "myimportedphoto.img";
            file = new File(path);
            FileUri = Uri.Parse(file.ToURI().ToASCIIString());
        }

        private Bitmap FixOrientation(ImportProperties props, Bitmap bitmap, string path)
        {
            try
            {
                // A missing Orientation tag defaults to Normal, which falls to the default case
                // and returns the bitmap unchanged.
                Orientation orientation = (Orientation)new Android.Media.ExifInterface(path).GetAttributeInt("Orientation", (int)Orientation.Normal);
                Matrix matrix = new Matrix();
                // Each case builds the matrix that undoes the stored EXIF transform. The mirrored
                // cases apply a rotation first and then PostScale(-1, 1), which flips horizontally
                // after rotating.
                switch (orientation)
                {
                    case Orientation.FlipHorizontal:
                        matrix.SetScale(-1, 1);
                        break;
                    case Orientation.Rotate180:
                        matrix.SetRotate(180);
                        break;
                    case Orientation.FlipVertical:
                        matrix.SetRotate(180);
                        matrix.PostScale(-1, 1);
                        break;
                    case Orientation.Transpose:
                        matrix.SetRotate(90);
                        matrix.PostScale(-1, 1);
                        break;
                    case Orientation.Rotate90:
                        matrix.SetRotate(90);
                        break;
                    case Orientation.Transverse:
                        matrix.SetRotate(-90);
                        matrix.PostScale(-1, 1);
                        break;
                    case Orientation.Rotate270:
                        matrix.SetRotate(-90);
                        break;
                    default:
                        return bitmap;
                }

                // The source bitmap is recycled once the corrected copy exists, so callers must
                // use only the returned bitmap. Any failure returns the input untouched.
                Bitmap newBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                bitmap.Recycle();
                return newBitmap;
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error fixing orientation: {0}", ex);
                return bitmap;
            }
        }

        private async Task<Bitmap> GetBitmapFromUri(ImportProperties props, Uri uri, bool showProgress = true)
        {
            if (uri == null)
            {
                // A null URI returns null before any progress dialog is shown.
                return null;
            }
            ProgressDialog dialog = null;
            if (showProgress)
            {
                dialog = ProgressDialog.Show(props.Activity, props.Activity.Resources.GetString(Resource.String.importing), string.Empty);
            }
            // Decoding runs on a pool thread. The dialog is shown on the calling thread and
            // dismissed after the await.
            Bitmap result = await Task.Factory.StartNew<Bitmap>(() =>
            {
                try
                {
                    // For some reason using the uri.Path doesn't work, we have to open a stream
                    if (uri.Path != FilePath)
                    {
                        // Content from another source is copied into the scratch file. When the
                        // URI already points at it, as after a camera capture, nothing is copied.
                        // FileUtility.CreateFile replaces any old contents.
                        using (System.IO.Stream source = props.Activity.ContentResolver.OpenInputStream(uri))
                        {
                            using (System.IO.Stream destination = FileUtility.CreateFile(FilePath))
                            {
                                source.CopyTo(destination);
                            }
                        }
                    }

                    // Two-pass decode: the first pass reads only the dimensions, and
                    // CalculateSampleSize then picks InSampleSize from those bounds and
                    // MaxImageSize, so the full-size image is never loaded.
                    BitmapFactory.Options options = new BitmapFactory.Options();
                    options.InJustDecodeBounds = true;
                    BitmapFactory.DecodeFile(FilePath, options);
                    options.InJustDecodeBounds = false;
                    options.InSampleSize = options.CalculateSampleSize(Settings.Instance.MaxImageSize, Settings.Instance.MaxImageSize);

                    Bitmap bitmap = BitmapFactory.DecodeFile(FilePath, options);
                    // DecodeFile returns null for data it cannot decode, and in that case the
                    // orientation fix and resize are skipped.
                    if (bitmap != null)
                    {
                        bitmap = FixOrientation(props, bitmap, FilePath);
                        bitmap = CropView.ResizeBitmap(bitmap, Settings.Instance.MaxImageSize, true);
                    }
                    // On the normal path the scratch file is deleted after each decode, whether or
                    // not a bitmap resulted. If an exception is thrown, this step is skipped.
                    file.Delete();
                    return bitmap;
                }
                catch (Exception ex)
                {
                    Logger.WriteLine("Error importing url {0}: {1}", uri, ex);
                }
                return null;
            });
            dialog?.Dismiss();
            return result;
        }

        private async Task<bool> HandleImportInternal(int requestCode, Result resultCode, Intent data)
        {
            if (stack.Count == 0)
            {
                // A result that arrives with no pending props is declined.
                return false;
            }
            ImportProperties props = stack[stack.Count - 1];
            // The props are popped before the result code is checked, so a cancelled activity
            // still uses up its entry.
            stack.RemoveAt(stack.Count - 1);

            try
            {
                if (resultCode != Result.Ok || props.ImportAction == null)
                {
                    return false;
                }

                // A solid color comes back as an int extra and skips bitmap loading entirely.
                if (props.AllowSolidColorRGB && data != null && data.HasExtra("com.digitalruby.youdoodle.picksolidcolor.color"))
                {
                    int color = data.GetIntExtra("com.digitalruby.youdoodle.picksolidcolor.color", 0);
                    props.ImportAction(new ImportResult(new Color(color), props));
                    return true;
                }

                Bitmap bitmap1 = null, bitmap2 = null;
                ProgressDialog dialog = ProgressDialog.Show(props.Activity, props.Activity.Resources.GetString(Resource.String.importing), string.Empty);
                try
                {
                    // directBitmaps is a static handoff from in-app activities. When it is present
                    // it replaces URI decoding, and it is cleared after resizing so it is used
                    // only once.
                    if (BaseActivity.directBitmaps == null || BaseActivity.directBitmaps.Length == 0)
                    {
                        // With no data URI, the image is expected at FileUri, where camera intents
                        // were told to write.
                        Android.Net.Uri uri1 = (data == null || data.Data == null ? FileUri : data.Data);
                        bitmap1 = await GetBitmapFromUri(props, uri1);

                        Android.Net.Uri uri2 = data?.GetParcelableExtra("com.digitalruby.youdoodle.seconduri") as Android.Net.Uri;
                        if (uri2 != null)
                        {
                            // The second image loads without its own progress dialog because the
                            // outer dialog is already showing.
                            bitmap2 = await GetBitmapFromUri(props, uri2, false);
                        }
                    }
                    else
                    {
                        // resize any direct bitmaps
                        await Task.Factory.StartNew(() =>
                        {
                            bitmap1 = CropView.ResizeBitmap(BaseActivity.directBitmaps[0], Settings.Instance.MaxImageSize, true);
                            if (BaseActivity.directBitmaps.Length == 2)
                            {
                                bitmap2 = CropView.ResizeBitmap(BaseActivity.directBitmaps[1], Settings.Instance.MaxImageSize, true);
                            }
                            BaseActivity.directBitmaps = null;
                        });
                    }

                    // The cropper is used only for a single image. With a second bitmap, or when
                    // ShowEditor is off, the result goes straight to ImportAction.
                    if (props.ShowEditor && bitmap2 == null)
                    {
                        // if no bitmap and no color selected, jump out
                        if (bitmap1 == null)
                        {
                            UIUtility.ShowErrorText(props.Activity.Resources.GetString(Resource.String.problem_getting_image));
                            // ImportAction is still called, with null bitmaps, so the caller
                            // learns the import ended.
                            props.ImportAction(new ImportResult(bitmap1, bitmap2, props));
                            return true;
                        }

                        // edit the bitmap first
                        CropView cropper = new CropView(props.Activity);
                        cropper.AspectRatio = props.AspectRatio;
                        cropper.SetInputBitmap(bitmap1);
                        // ImportAction runs only when the crop is confirmed. Cancelling the
                        // cropper produces no callback.
                        cropper.Dismissed += (Android.Views.View view, bool cancel) =>
                        {
                            UIUtility.PopView(cropper);
                            if (!cancel)
                            {
                                props.ImportAction(new ImportResult(cropper.FinalBitmap, props));
                            }
                        };
                        UIUtility.PushView(cropper);
                    }
                    else
                    {
                        // if no bitmap and no color selected, jump out
                        if (bitmap1 == null)
                        {
                            UIUtility.ShowErrorText(props.Activity.Resources.GetString(Resource.String.problem_getting_image));
                        }
                        props.ImportAction(new ImportResult(bitmap1, bitmap2, props));
                    }
                }
                finally
                {
                    // The dialog closes as soon as the cropper is pushed, before the user finishes
                    // cropping.
                    dialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                UIUtility.ShowError(ex, props.Activity.Resources.GetString(Resource.String.problem_getting_image));
                // On any exception the caller receives an empty result and the method returns
                // false.
                props.ImportAction(new ImportResult(props));
                return false;
            }
            return true;
        }

        public void ImportPhoto(ImportProperties props)
        {
            try
            {
                // Frame and filter codes open in-app activities with FileUri as the data. Every
                // other code builds a system chooser.
                if (props.Code == CodeFrame)
                {
                    Intent frameIntent = new Intent(Intent.ActionGetContent, Instance.FileUri, props.Activity, typeof(FramesActivity));
                    frameIntent.PutExtra("com.digitalruby.youdoodle.usedirectbitmaps", true);
                    props.Activity.StartActivityForResult(frameIntent, props.Code);
                }
                else if (props.Code == CodeFilterForeground || props.Code == CodeFilterBackground)
                {
                    Intent filterIntent = new Intent(Intent.ActionEdit, Instance.FileUri, props.Activity, typeof(FilterActivity));
                    // The flag is only added when direct bitmaps are already staged for the filter
                    // activity.
                    if (BaseActivity.directBitmaps != null)
                    {
                        filterIntent.PutExtra("com.digitalruby.youdoodle.usedirectbitmaps", true);
                    }
                    props.Activity.StartActivityForResult(filterIntent, props.Code);
                }
                else
                {
                    List<Intent> ls = new List<Intent>();
                    Android.Content.PM.PackageManager packageManager = props.Activity.PackageManager;
                    // Removes any stale scratch file so an old image is not taken as the new
                    // result.
                    file.Delete();
                    Intent imageChooserIntent = new Intent(Intent.ActionGetContent);
                    imageChooserIntent.SetType("image/*");
                    imageChooserIntent.PutExtra(Android.Provider.MediaStore.ExtraOutput, FileUri);
                    imageChooserIntent.PutExtra("return-data", true);
                    Intent imagePickerIntent = new Intent(Intent.ActionPick);
                    imagePickerIntent.SetType("image/*");
                    imagePickerIntent.PutExtra(Android.Provider.MediaStore.ExtraOutput, FileUri);
                    imagePickerIntent.PutExtra("return-data", true);
                    // One explicit intent is built per picker activity, so each one shows up as
                    // its own chooser entry.
                    foreach (Android.Content.PM.ResolveInfo resolveInfo in packageManager.QueryIntentActivities(imagePickerIntent, 0))
                    {
                        string packageName = resolveInfo.ActivityInfo.PackageName;
                        Intent intent = new Intent(imagePickerIntent);
                        intent.SetComponent(new ComponentName(resolveInfo.ActivityInfo.PackageName, resolveInfo.ActivityInfo.Name));
                        intent.SetPackage(packageName);
                        // Activities whose name ends in solidcoloractivity are left out unless
                        // AllowSolidColor is set. When included, they receive the requested output
                        // size.
                        if (resolveInfo.ActivityInfo.Name.EndsWith("solidcoloractivity", StringComparison.OrdinalIgnoreCase))
                        {
                            if (!props.AllowSolidColor)
                            {
                                continue;
                            }
                            intent.PutExtra("outputX", props.SolidColorWidth);
                            intent.PutExtra("outputY", props.SolidColorHeight);
                        }
                        ls.Add(intent);
                    }
                    Intent cameraIntent = new Intent("android.media.action.IMAGE_CAPTURE");
                    foreach (Android.Content.PM.ResolveInfo resolveInfo in packageManager.QueryIntentActivities(cameraIntent, 0))
                    {
                        string packageName = resolveInfo.ActivityInfo.PackageName;
                        Intent intent = new Intent(cameraIntent);
                        intent.SetComponent(new ComponentName(resolveInfo.ActivityInfo.PackageName, resolveInfo.ActivityInfo.Name));
                        intent.SetPackage(packageName);
                        intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, FileUri);
                        intent.PutExtra("return-data", true);
                        ls.Add(intent);
                    }
                    Intent chooserIntent = Intent.CreateChooser(imageChooserIntent, props.Activity.Resources.GetString(Resource.String.select_photo));
                    // The explicit picker and camera intents are added as extra chooser entries
                    // alongside the chooser's base intent.
                    chooserIntent.PutExtra("android.intent.extra.INITIAL_INTENTS", ls.ToArray());
                    props.Intent = chooserIntent;
                    props.Activity.StartActivityForResult(chooserIntent, props.Code);
                }
                // The props are pushed only after a successful launch. If starting the activity
                // throws, the catch shows the error and nothing is pushed.
                stack.Add(props);
            }
            catch (Exception ex)
            {
                UIUtility.ShowError(ex, string.Empty);
            }
        }

        public async Task<bool> HandleImport(int requestCode, Result resultCode, Intent data)
        {
            // This is checked before the import range test because 108 falls inside that range.
            if (requestCode == CodeRecordScreen)
            {
                if (resultCode == Result.Ok)
                {
                    screenRecorder.StartRecording((int)resultCode, data);
                }
                else
                {
                    // A declined recording request discards the recorder, and the next Record call
                    // creates a new one.
                    screenRecorder.StopRecording();
                    screenRecorder = null;
                }
                return true;
            }
            else if (requestCode >= CodeFirst && requestCode <= CodeLast)
            {
                return await HandleImportInternal(requestCode, resultCode, data);
            }
            return false;
        }

        public static IntentController Instance
        {
            get { return instance; }
        }

        public Uri FileUri { get; private set; }
        public string FilePath
        {
            get { return file.AbsolutePath; }
        }

        public void Record(Activity activity)
        {
            // The recorder is created once and reused until HandleImport clears it after a
            // declined request.
            if (screenRecorder == null)
            {
                screenRecorder = new ScreenRecorder(activity);
            }

            // Record toggles: if recording is in progress it stops. Otherwise the settings view
            // opens, and confirming it calls PrepareRecording.
            if (screenRecorder.IsRecording)
            {
                screenRecorder.StopRecording();
            }
            else
            {
                UIUtility.PushView(new ScreenRecorderSettings(activity)
                {
                    ScreenRecorder = screenRecorder,
                    Dismissed = (View v, bool cancel) =>
                    {
                        UIUtility.PopView(v);
                        if (!cancel)
                        {
                            screenRecorder.PrepareRecording();
                        }
                    }
                });
            }
        }
    }
}
