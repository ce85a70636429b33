/*
 * Lets the user import a frame image, shows it zoomable in a scroll view, and on OK saves the
 * frame view's two bitmaps and finishes. OnCreate wires the buttons and zoom events, then queues
 * PickFrame. The import callback passes the first imported bitmap to SetFrame, which builds a new
 * FrameCreatorView and makes it the scroll view's content. frameView stays null until a frame has
 * been imported, and Done will not finish until it reports inserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;

using Uri = Android.Net.Uri;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Frame composer: pick a frame image, tap its transparent areas to put photos in them.
    /// Returns the frame and the photos as two bitmaps.
    /// </summary>
    [Activity(Label = "Frames", Theme = "@style/Theme.Start")]
    public class FramesActivity : BaseActivity
    {
        /// <summary>
        /// Holds the frame view as content; its ZoomScale and FitZoomScale are copied into
        /// frameView on each change.
        /// </summary>
        private UIScrollView scrollView;
        private FrameCreatorView frameView;

        private void PickFrame()
        {
            // The import allows no solid colors and skips the editor, so the frame arrives as
            // picked; only the first bitmap is used.
            IntentController.Instance.ImportPhoto(new ImportProperties
            {
                Activity = this,
                AllowSolidColor = false,
                ShowEditor = false,
                ImportAction = (ImportResult result) =>
                {
                    SetFrame(result.Bitmaps.FirstOrDefault());
                }
            });
        }

        private void SetFrame(Bitmap frame)
        {
            // An empty or cancelled import yields null from FirstOrDefault and keeps any current
            // frame view.
            if (frame == null)
            {
                return;
            }
            // Each new frame replaces the whole view, so inserts placed in an earlier frame are
            // dropped.
            frameView = new FrameCreatorView(this);
            frameView.SetFrame(frame, scrollView);
            scrollView.ContentView = frameView;
            // The scroll view only reports later zoom changes, so the current scale is copied here
            // once.
            frameView.Scale = scrollView.ZoomScale;
            frameView.FitScale = scrollView.FitZoomScale;
            Toast.MakeText(this, Resource.String.Text_FramesHelp, ToastLength.Long).Show();
        }

        private async void Done()
        {
            // With no frame, or a frame without inserts, the help text is shown again instead of
            // finishing.
            if (frameView == null || !frameView.HasInserts)
            {
                UIUtility.ShowAlert(Resources.GetString(Resource.String.Frames), Resources.GetString(Resource.String.Text_FramesHelp));
                return;
            }
            KeyValuePair<Bitmap, Bitmap> bitmaps = await frameView.GetBitmapsAsync();
            // The bitmaps are saved in order: the Key to IntentController.FileUri and the Value to
            // a second file under ExternalStorageDirectory.
            Uri secondUri = Uri.FromFile(new Java.IO.File(BaseActivity.ExternalStorageDirectory + "myimportedframe.img"));
            await SaveBitmapsAndFinish(new Bitmap[] { bitmaps.Key, bitmaps.Value }, new Uri[] { IntentController.Instance.FileUri, secondUri });
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.FrameActivity);
            scrollView = FindViewById<UIScrollView>(Resource.Id.mainScrollView);
            scrollView.ZoomScaleChanged += (UIScrollView sv, float oldScale, float newScale) =>
            {
                if (frameView != null)
                {
                    frameView.Scale = newScale;
                    frameView.FitScale = sv.FitZoomScale;
                }
            };
            FindViewById<Button>(Resource.Id.imagePickButton).Click += (sender, e) => PickFrame();
            FindViewById<Button>(Resource.Id.okButton).Click += (sender, e) => Done();
            FindViewById<Button>(Resource.Id.cancelButton).Click += (sender, e) =>
            {
                SetResult(Result.Canceled);
                Finish();
            };

            // the caller still registers its own import when this starts, pick the frame after it
            UIUtility.RunOnUIThreadWithDelay(0, PickFrame);
        }
    }
}
