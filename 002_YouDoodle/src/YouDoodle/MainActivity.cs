/*
 * Hosts the Android entry points of a drawing app: a launcher activity that owns one AppState,
 * wires toolbar buttons and menu items to project actions, and loads, saves and refreshes the
 * project as the activity starts, pauses and resumes. Two picker activities hand a chosen bitmap
 * back to their caller. One is an abstract base that lists images for a package id, with a stamps
 * subclass; the other is a color picker that renders a solid color or a stored image at a
 * requested size. A started-only service, a resize activity that only calls its base, and
 * extension helpers complete it; the helpers cover bitmap streaming, media scanning, gallery
 * deletion, file-safe timestamps and decode sample sizes.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

using Uri = Android.Net.Uri;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Launcher activity. Every action reaches the drawing through the single appState; the
    /// activity also registers itself as the project listener so project changes come back here to
    /// refresh the UI.
    /// </summary>
    [Activity(Label = "YouDoodle", MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/Theme.Start")]
    public class MainActivity : BaseActivity, IProjectListener
    {
        /// <summary>
        /// Shared state for the whole screen; OnCreate fills its view references before the delayed
        /// project creation reads them.
        /// </summary>
        private readonly AppState appState = new AppState();

        /// <summary>
        /// Passes appState to itself as the first argument; transparent selects a see-through
        /// canvas instead of an opaque one.
        /// </summary>
        private void BlankCanvasTapped(bool transparent)
        {
            appState.ConfigureBlankProject(appState, transparent);
        }

        private void ImportTapped(bool background)
        {
            // Like the other toolbar and menu actions, this is ignored while any gesture is still
            // in progress, so the project cannot be replaced or changed in the middle of a stroke
            // or pinch.
            if (GestureRecognizer.NumberOfGesturesInProgress() != 0)
            {
                return;
            }

            appState.ImportForNewProject(appState, background);
        }

        private void SaveTapped()
        {
            if (GestureRecognizer.NumberOfGesturesInProgress() != 0)
            {
                return;
            }

            // The callback shows a full-screen ad, so the ad appears only after the save path runs
            // it.
            SaveController.Save(this, appState.ProjectView, () =>
            {
                AdController.Instance.ShowFullScreenAd();
            });
        }

        private void ShareTapped()
        {
            if (GestureRecognizer.NumberOfGesturesInProgress() != 0)
            {
                return;
            }

            SaveController.Share(this, appState.ProjectView);
        }

        private void RemoveAdsTapped()
        {
            // Hands the listing address to whichever app handles ACTION_VIEW for it; no result is
            // expected back.
            Uri uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.digitalruby.youdoodlepro");
            Intent intent = new Intent(Intent.ActionView, uri);
            this.StartActivity(intent);
        }

        private void HelpTapped()
        {
            Uri uri = Android.Net.Uri.Parse("https://www.youtube.com/watch?v=j2nGaRk_ysU&hd=1");
            Intent intent = new Intent(Intent.ActionView, uri);
            this.StartActivity(intent);
        }

        private void UndoTapped(object sender, EventArgs args)
        {
            if (GestureRecognizer.NumberOfGesturesInProgress() != 0)
            {
                return;
            }

            // Undo and redo availability is reflected later by UpdateUI, which runs when the
            // project reports a change.
            appState.ProjectView.PerformUndo();
        }

        private void RedoTapped(object sender, EventArgs args)
        {
            if (GestureRecognizer.NumberOfGesturesInProgress() != 0)
            {
                return;
            }

            appState.ProjectView.PerformRedo();
        }

        private void BrushTapped(object sender, EventArgs args)
        {
            if (GestureRecognizer.NumberOfGesturesInProgress() != 0)
            {
                return;
            }

            this.appState.DrawToolController.ShowDrawToolSettings();
        }

        private void LayersTapped(object sender, EventArgs args)
        {
            if (GestureRecognizer.NumberOfGesturesInProgress() != 0)
            {
                return;
            }

            // A new controller is built on every tap, so it keeps no state between openings beyond
            // what lives in appState.
            LayersController controller = new LayersController(appState);
            controller.ShowLayersOptions();
        }

        private void ToolsTapped(object sender, EventArgs args)
        {
            if (GestureRecognizer.NumberOfGesturesInProgress() != 0)
            {
                return;
            }

            // Setup must run before ShowToolsOptions so the controller has the app state when the
            // options appear.
            ToolsController controller = new ToolsController();
            controller.Setup(appState);
            controller.ShowToolsOptions();
        }

        private void SetupUndoButton()
        {
            // Each Setup method only subscribes a Click handler; calling one twice would make a
            // single tap run the action twice.
            ImageButton button = FindViewById<ImageButton>(Resource.Id.UndoButton);
            button.Click += UndoTapped;
        }

        private void SetupRedoButton()
        {
            ImageButton button = FindViewById<ImageButton>(Resource.Id.RedoButton);
            button.Click += RedoTapped;
        }

        private void SetupBrushButton()
        {
            ImageButton button = FindViewById<ImageButton>(Resource.Id.BrushButton);
            button.Click += BrushTapped;
        }

        private void SetupLayersButton()
        {
            ImageButton button = FindViewById<ImageButton>(Resource.Id.LayersButton);
            button.Click += LayersTapped;
        }

        private void SetupToolsButton()
        {
            ImageButton button = FindViewById<ImageButton>(Resource.Id.ToolsButton);
            button.Click += ToolsTapped;
        }

        /// <summary>
        /// Async void, so callers do not wait. The 500 ms pause lets the view refresh after resume
        /// or project creation has finished, then the undo and redo buttons are re-dimmed to match.
        /// </summary>
        private async void RefreshProjectViewDelayed()
        {
            await Task.Delay(500);
            appState.ProjectView.Refresh();
            this.UpdateUI();
        }

        /// <summary>
        /// Buttons are only dimmed to half alpha, not disabled, so taps still reach PerformUndo or
        /// PerformRedo when nothing can be undone or redone.
        /// </summary>
        private void UpdateUI()
        {
            ImageButton undo = FindViewById<ImageButton>(Resource.Id.UndoButton);
            if (appState.ProjectView.CanUndo)
            {
                undo.Alpha = 1.0f;
            }
            else
            {
                undo.Alpha = 0.5f;
            }
            ImageButton redo = FindViewById<ImageButton>(Resource.Id.RedoButton);
            if (appState.ProjectView.CanRedo)
            {
                redo.Alpha = 1.0f;
            }
            else
            {
                redo.Alpha = 0.5f;
            }
        }

        private void CreateAds()
        {
            // A height below 1 means the container has not been laid out yet, so this reschedules
            // itself every 1000 ms until layout has happened, and only then sets up the ad
            // container.
            if (this.FindViewById<FrameLayout>(Resource.Id.ProjectContainerLayout).Height < 1)
            {
                UIUtility.RunOnUIThreadWithDelay(1000, () =>
                {
                    this.CreateAds();
                });
                return;
            }
            AdController.Instance.Setup(this, this.FindViewById<ViewGroup>(Resource.Id.AdContainer));
        }

        /// <summary>
        /// Checks internal data storage and external storage separately and merges any warnings
        /// into one message, separated by a blank line when both are low.
        /// </summary>
        private void CheckFreeSpace()
        {
            string message = string.Empty;
            long freeSpace = YouDoodleApplication.GetFreeSpace(global::Android.OS.Environment.DataDirectory.AbsolutePath);
            // 128000000 bytes is the warning threshold, and negative results are skipped. For
            // 100,000,000 free bytes, the value shown is 100000000 / 1048576, about 95.37 MiB,
            // along with the path.
            if (freeSpace >= 0L && freeSpace < 128000000)
            {
                message += string.Format(this.Resources.GetString(Resource.String.FreeSpaceLow),
                    freeSpace / (1024.0 * 1024.0), global::Android.OS.Environment.DataDirectory.AbsolutePath);
            }
            freeSpace = YouDoodleApplication.GetFreeSpace(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath);
            if (freeSpace >= 0L && freeSpace < 128000000)
            {
                if (message.Length != 0)
                {
                    message = message + System.Environment.NewLine + System.Environment.NewLine;
                }
                message += string.Format(this.Resources.GetString(Resource.String.FreeSpaceLow),
                    freeSpace / (1024.0 * 1024.0), global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath);
            }
            // The error text is shown only when at least one location is low.
            if (message.Length != 0)
            {
                UIUtility.ShowErrorText(message);
            }
        }

        /// <summary>
        /// Start-up sequence: show a progress dialog, set the layout, initialize fonts, wire
        /// buttons, fill appState, then build the project 200 ms later on the UI thread. Ads are
        /// set up 1000 ms after that.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // This dialog stays up until the delayed project load below dismisses it.
            ProgressDialog progressDialog = ProgressDialog.Show(this, this.Resources.GetString(Resource.String.LoadingPath), string.Empty);
            SetContentView(Resource.Layout.Main);

            FontController.Instance.Initialize(this.Resources);

            this.SetupUndoButton();
            this.SetupRedoButton();
            this.SetupBrushButton();
            this.SetupLayersButton();
            this.SetupToolsButton();

            // store the app state
            appState.Activity = this;
            appState.ScrollView = this.FindViewById<UIScrollView>(Resource.Id.ScrollView);
            appState.ScrollViewContainer = this.FindViewById<ViewGroup>(Resource.Id.ScrollViewContainer);
            appState.NavigationBar = this.FindViewById<ViewGroup>(Resource.Id.NavigationBar);
            appState.BottomBar = this.FindViewById(Resource.Id.BottomBar);
            appState.SidePanel = this.FindViewById<SidePanel>(Resource.Id.sidePanel);
            appState.DrawToolButton = this.FindViewById<ImageButton>(Resource.Id.BrushButton);
            appState.ProjectListener = this;

            UIUtility.RunOnUIThreadWithDelay(200, () =>
            {
                // create a default project, then try to load the saved one
                appState.CreateNewProject(768, 1024, false);
                if (appState.ProjectView.Load())
                {
                    // project loaded, set scroll view to display it
                    appState.ScrollView.ContentView = appState.ProjectView;
                }
                else
                {
                    // When loading fails, the partial project is cleared and rebuilt as a white
                    // color layer under an empty drawing layer, both at the same 768 by 1024 size.
                    appState.ProjectView.Cleanup();
                    appState.ProjectView.AddColorLayer(null, Android.Graphics.Color.White, 768, 1024);
                    appState.ProjectView.AddDrawLayer(null, 768, 1024);
                }
                // Dismissed on both branches, so the dialog closes whether or not a saved project
                // existed.
                progressDialog.Dismiss();
            });

            // try showing our ad
            UIUtility.RunOnUIThreadWithDelay(1000, () =>
            {
                this.CreateAds();
            });
        }

        /// <summary>
        /// Settings and the project are saved on every pause, so the next launch can load them
        /// through ProjectView.Load.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            Settings.Instance.SaveToPath();
            // The project view is created only after the 200 ms delay in OnCreate, so a pause
            // before then finds it null.
            if (this.appState.ProjectView != null)
            {
                this.appState.ProjectView.Save();
            }
        }

        /// <summary>
        /// Each resume refreshes the view after a delay and re-checks free space, so the low-space
        /// warning can appear on every return to the app.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            this.RefreshProjectViewDelayed();
            this.CheckFreeSpace();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.MainMenu, menu);
            return true;
        }

        /// <summary>
        /// Returns true for each item handled here; any other id falls through to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.MenuBlankCanvasNormal:
                    this.BlankCanvasTapped(false);
                    return true;

                case Resource.Id.MenuBlankCanvasTransparent:
                    this.BlankCanvasTapped(true);
                    return true;

                case Resource.Id.MenuImportImageNormal:
                    this.ImportTapped(false);
                    return true;

                case Resource.Id.MenuImportImageBackground:
                    this.ImportTapped(true);
                    return true;

                case Resource.Id.MenuSave:
                    this.SaveTapped();
                    return true;

                case Resource.Id.MenuShare:
                    this.ShareTapped();
                    return true;

                case Resource.Id.MenuRemoveAds:
                    this.RemoveAdsTapped();
                    return true;

                case Resource.Id.MenuHelp:
                    this.HelpTapped();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The banner height is recomputed after rotation or other configuration changes.
            AdController.Instance.UpdateBannerHeight();
        }

        public override void OnBackPressed()
        {
            // Moves the task to the background instead of finishing, so the activity and its app
            // state survive pressing Back.
            this.MoveTaskToBack(true);
        }

        /// <summary>
        /// Called by the project when its contents change, so the undo and redo dimming stays
        /// current.
        /// </summary>
        void IProjectListener.ProjectDidChange()
        {
            UpdateUI();
        }

        /// <summary>
        /// A newly created project gets the same delayed refresh as a resume.
        /// </summary>
        void IProjectListener.ProjectWasCreated()
        {
            RefreshProjectViewDelayed();
        }

        public override bool ShowActionBar
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Base for pickers that show the images of one package and return the picked bitmap;
    /// subclasses supply only PackageId.
    /// </summary>
    public abstract class PackageImagesActivity : BaseActivity
    {
        /// <summary>
        /// Root view built in OnCreate; its categories view raises ImagePicked.
        /// </summary>
        private PackageImageCategoriesContainerView contentView;

        public abstract string PackageId { get; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            contentView = new PackageImageCategoriesContainerView(this);
            contentView.CategoriesView.PackageId = this.PackageId;
            // A null bitmap means nothing was picked and ends as Canceled. Otherwise the single
            // bitmap is saved to the shared file URI before the activity finishes.
            contentView.CategoriesView.ImagePicked += async (bitmap, image) =>
            {
                if (bitmap == null)
                {
                    SetResult(Result.Canceled);
                    Finish();
                }
                else
                {
                    await SaveBitmapsAndFinish(new Bitmap[1] { bitmap }, new Uri[1] { IntentController.Instance.FileUri });
                }
            };
            UIUtility.FindViewByIdRecursive<TextView>(contentView, Resource.Id.ActionBarTitle).Text = this.Title;
            var donateButton = UIUtility.FindViewByIdRecursive<Button>(contentView, Resource.Id.DonateButton);
            // Invisible rather than Gone, so the button keeps its space in the layout.
            donateButton.Visibility = ViewStates.Invisible;
            UIUtility.FindViewByIdRecursive<Button>(contentView, Resource.Id.CancelButton).Click += (object sender, EventArgs e) =>
            {
                SetResult(Result.Canceled);
                Finish();
            };

            SetContentView(contentView);
        }
    }

    [Activity(Label = "Stamps", Theme = "@style/Theme.Start")]
    public class StampsActivity : PackageImagesActivity
    {
        public override string PackageId
        {
            get { return "com.digitalruby.youdoodle.stamppack"; }
        }
    }

    [Activity(Label = "Resize", Theme = "@style/Theme.Start")]
    public class ResizeActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }

    [Activity(Label = "Pick Solid Color", Theme = "@style/Theme.Start")]
    [IntentFilter(new[] { Intent.ActionPick }, Categories = new[] { "android.intent.category.DEFAULT" }, DataMimeType = "image/*")]
    public class SolidColorActivity : BaseActivity
    {
        // Picker view built in OnCreate; FinishColorActivity reads its selected color.
        private ColorPickerView view;

        private async void FinishColorActivity(bool cancel)
        {
            if (cancel)
            {
                SetResult(Result.Canceled);
                Finish();
                return;
            }

            var color = view.Color;

            // return a bitmap to be used as the background
            Intent intent = new Intent();
            Bitmap bitmap;
            // Requested sizes are capped at 4096 and default to 0 when missing. For example, an
            // outputX of 5000 becomes 4096.
            int width = Math.Min(4096, base.Intent.GetIntExtra("outputX", 0));
            int height = Math.Min(4096, base.Intent.GetIntExtra("outputY", 0));
            if (color.CustomFileName == null)
            {
                // Only a plain color adds its ARGB value as an extra; a custom image returns just
                // the bitmap.
                intent.PutExtra("com.digitalruby.youdoodle.picksolidcolor.color", color.Color.ARGB);
                // With no positive size requested, a 256 by 256 bitmap is filled with the color.
                bitmap = Bitmap.CreateBitmap(width <= 0 ? 256 : width, height <= 0 ? 256 : height, Bitmap.Config.Argb8888);
                Canvas c = new Canvas(bitmap);
                c.DrawColor(new Android.Graphics.Color(color.Color.Red, color.Color.Green, color.Color.Blue, color.Color.Alpha));
            }
            else
            {
                bitmap = BitmapFactory.DecodeFile(ColorPickerSettings.GetFullPath(color.CustomFileName));
                // A stored image is reshaped only when both requested sizes are positive and
                // differ from the image; otherwise it is returned at its own size.
                if (width > 0 && height > 0 && (bitmap.Width != width || bitmap.Height != height))
                {
                    // if tile mode, create a tiled bitmap
                    if (Intent.GetBooleanExtra("com.digitalruby.youdoodle.picksolidcolor.tile", true))
                    {
                        Bitmap tileBitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
                        Canvas c = new Canvas(tileBitmap);
                        Paint paint = new Paint(PaintFlags.FilterBitmap | PaintFlags.AntiAlias);
                        // Repeat mode in both directions fills the whole requested rectangle with
                        // copies of the image starting at the top-left corner.
                        paint.SetShader(new BitmapShader(bitmap, Shader.TileMode.Repeat, Shader.TileMode.Repeat));
                        paint.Color = global::Android.Graphics.Color.White;
                        c.DrawRect(new Android.Graphics.Rect(0, 0, width, height), paint);
                        bitmap = tileBitmap;
                    }
                    else
                    {
                        // Without tiling, the image is resized using the larger requested side, so
                        // a 300 by 200 request passes 300.
                        bitmap = CropView.ResizeBitmap(bitmap, Math.Max(width, height), true);
                    }
                }
            }
            await SaveBitmapsAndFinish(intent, new Bitmap[1] { bitmap }, new Uri[1] { IntentController.Instance.FileUri });
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The picker starts with opaque red selected.
            view = new ColorPickerView(this)
            {
                Activity = this,
                Color = new DigitalRubyShared.SelectedColor { Color = new DigitalRubyShared.Color(255, 0, 0, 255) }
            };
            SetContentView(view);
            // The layout's donate button serves as the save button here.
            Button saveButton = UIUtility.FindViewByIdRecursive<Button>(view, Resource.Id.DonateButton);
            Button cancelButton = UIUtility.FindViewByIdRecursive<Button>(view, Resource.Id.CancelButton);
            saveButton.Click += (object sender, EventArgs e) => { FinishColorActivity(false); };
            cancelButton.Click += (object sender, EventArgs e) => { FinishColorActivity(true); };
        }
    }

    [Service(Name = "com.digitalruby.youdoodle.ScreenRecorderService", Exported = false, Label = "ScreenRecorder")]
    public class ScreenRecorderService : Service
    {
        /// <summary>
        /// Binding is not supported; the service is only started.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Sticky asks the system to restart the service if it is killed.
            return StartCommandResult.Sticky;
        }
    }

    public static class Extensions
    {
        // https://stackoverflow.com/questions/22707458/intent-with-custom-object-for-activity/22742089#22742089
        //write this bitmap to the stream
        public static async Task WriteToStreamAsync(this Bitmap bitmap, System.IO.Stream s)
        {
            // The byte copy runs on a thread-pool task so the caller's thread is not blocked.
            await Task.Factory.StartNew(() =>
            {
                BinaryWriter sw = new BinaryWriter(s);
                sw.Write(bitmap.ByteCount);
                sw.Write(bitmap.Width);
                sw.Write(bitmap.Height);
                unsafe
                {
                    // Pixels stay locked while they are copied one byte at a time, and are
                    // unlocked afterwards.
                    byte* sourceImagePixelPointerAddress = (byte*)bitmap.LockPixels().ToPointer();
                    byte* end = sourceImagePixelPointerAddress + bitmap.ByteCount;
                    while (sourceImagePixelPointerAddress != end)
                    {
                        s.WriteByte(*sourceImagePixelPointerAddress++);
                    }
                }
                bitmap.UnlockPixels();
                sw.Flush();
            });
        }

        // https://stackoverflow.com/questions/22707458/intent-with-custom-object-for-activity/22742089#22742089
        //read this bitmap from the stream
        public static async Task<Bitmap> ReadBitmapFromStreamAsync(Stream s)
        {
            Bitmap bitmap = null;
            await Task.Factory.StartNew(() =>
            {
                // The encoding does not affect the three Int32 reads or the byte-by-byte copy that
                // follow.
                BinaryReader sr = new BinaryReader(s, DigitalRubyShared.FileUtility.UTF8EncodingNoBOM);
                var bytes = sr.ReadInt32();
                var width = sr.ReadInt32();
                var height = sr.ReadInt32();
                bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
                unsafe
                {
                    byte* sourceImagePixelPointerAddress = (byte*)bitmap.LockPixels().ToPointer();
                    byte* end = sourceImagePixelPointerAddress + bytes;
                    while (sourceImagePixelPointerAddress != end)
                    {
                        *sourceImagePixelPointerAddress++ = (byte)s.ReadByte();
                    }
                }
                bitmap.UnlockPixels();
            });
            // The bitmap is assigned inside the task and returned only after the await completes.
            return bitmap;
        }

        /// <summary>
        /// Convenience overload with no MIME type.
        /// </summary>
        public static void Scan(this Activity activity, string path, Action<Uri> completion = null)
        {
            Scan(activity, path, null, completion);
        }

        public static void Scan(this Activity activity, string path, string mimeType, Action<Uri> completion = null)
        {
            var onCompleted = new ScanActionCompletion { Action = completion, Activity = activity };
            // A blank or whitespace MIME type is passed as null, so the scanner chooses the type
            // itself.
            Android.Media.MediaScannerConnection.ScanFile(activity, new string[] { path }, string.IsNullOrWhiteSpace(mimeType) ? null : new string[] { mimeType }, onCompleted);
        }

        public static string DateTimeStringForFile(this DateTime dt)
        {
            // The "u" pattern gives a form like yyyy-MM-dd HH:mm:ssZ. Swapping colons for dashes
            // and the space for T yields yyyy-MM-ddTHH-mm-ssZ, which holds no colons.
            return dt.ToString("u").Replace(':', '-').Replace(' ', 'T');
        }

        /// <summary>
        /// Removes the MediaStore row whose _data column equals the URI path, deletes the file,
        /// then rescans the path. Any exception from these steps is swallowed, so a partial delete
        /// goes unreported.
        /// </summary>
        public static void DeleteUriFromGallery(this Activity activity, Uri uri)
        {
            try
            {
                activity.ContentResolver.Delete(global::Android.Provider.MediaStore.Images.Media.ExternalContentUri, "_data=?", new string[] { uri.Path });
                FileUtility.DeleteFile(uri.Path);
                activity.Scan(uri.Path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the power-of-two decode factor for a requested size. For a 4000 by 3000 image
        /// and a 1000 by 750 request, the halves are 2000 and 1500. The factor doubles to 2, then
        /// stops because 1500 / 2 is not above 750, so 2 is returned.
        /// </summary>
        public static int CalculateSampleSize(this global::Android.Graphics.BitmapFactory.Options options, int width, int height)
        {
            // Raw height and width of image
            int inSampleSize = 1;

            // An image already within the requested size in both dimensions keeps the factor 1.
            if (options.OutHeight > height || options.OutWidth > width)
            {

                int halfHeight = options.OutHeight / 2;
                int halfWidth = options.OutWidth / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > height
                        && (halfWidth / inSampleSize) > width)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        /// <summary>
        /// Bridges the scanner callback to the optional completion action, which always runs on the
        /// activity's UI thread.
        /// </summary>
        private class ScanActionCompletion : Java.Lang.Object, Android.Media.MediaScannerConnection.IOnScanCompletedListener
        {
            public Action<Uri> Action { get; set; }
            public Activity Activity { get; set; }

            public void OnScanCompleted(string path, Uri uri)
            {
                // The scanner reports from another thread, so the action is posted to the UI
                // thread; a null action makes the callback a no-op.
                Activity.RunOnUiThread(new Action(() =>
                {
                    if (Action != null)
                    {
                        Action(uri);
                    }
                }));
            }
        }
    }
}
