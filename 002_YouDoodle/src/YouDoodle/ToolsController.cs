/*
 * Shows the tools menu as a dialog. Its choices are a new animation from two imported frames, text
 * and stamp inserts, a filter on the foreground or background, screen recording, crop and resize.
 * Setup must run before ShowToolsOptions, since every path reads the app state it stores. Each
 * handler dismisses the dialog before starting its tool.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class ToolsController
    {
        private AppState inputs;

        /// <summary>
        /// Exactly two imported bitmaps are needed; any other count does nothing. The new project
        /// takes the first bitmap's size, for example 800 × 600. The second bitmap is added as an
        /// image layer, and then the first as a draw layer.
        /// </summary>
        private void FinishFrames(Bitmap[] bitmaps)
        {
            if (bitmaps.Length != 2)
            {
                return;
            }
            inputs.CreateNewProject(bitmaps[0].Width, bitmaps[0].Height, true);
            inputs.ProjectView.AddImageLayer(null, bitmaps[1], true);
            inputs.ProjectView.AddDrawLayer(null, bitmaps[0]);
        }

        /// <summary>
        /// Invoked from an import callback. A null bitmap is ignored. The request code picks the
        /// layer to replace, and any code besides the two filter codes does nothing.
        /// </summary>
        private async void FinishFilter(Bitmap bitmap, int code)
        {
            if (bitmap == null)
            {
                return;
            }
            if (code == IntentController.CodeFilterForeground)
            {
                inputs.ProjectView.ChangeForeground(bitmap);
            }
            else if (code == IntentController.CodeFilterBackground)
            {
                await inputs.ProjectView.ChangeBackground(bitmap);
            }
        }

        private void StartFrames()
        {
            // Solid colors and the editor are turned off, so the import yields plain images for
            // the frames.
            ImportProperties properties = new ImportProperties
            {
                Activity = inputs.Activity,
                Code = IntentController.CodeFrame,
                AllowSolidColor = false,
                ShowEditor = false,
                ImportAction = (result) =>
                {
                    FinishFrames(result.Bitmaps.ToArray());
                }
            };
            IntentController.Instance.ImportPhoto(properties);
        }

        private void StartFilters()
        {
            // The index follows the option order passed below: 0 is foreground, 1 is background, 2
            // is cancel.
            Action<int> completion = (index) =>
            {
                if (index == 2)
                {
                    return;
                }
                // The chosen layer's bitmap is placed in the shared static field before the import
                // starts.
                BaseActivity.directBitmaps = new Bitmap[] { (index == 0 ? inputs.ProjectView.GetForegroundBitmap() : inputs.ProjectView.GetBackgroundBitmap()) };
                ImportProperties properties = new ImportProperties
                {
                    Activity = inputs.Activity,
                    Code = (index == 0 ? IntentController.CodeFilterForeground : IntentController.CodeFilterBackground),
                    AllowSolidColor=false,
                    ShowEditor=false,
                    ImportAction = (result) =>
                    {
                        // The code carried back on the result decides which layer the filtered
                        // bitmap replaces.
                        FinishFilter(result.Bitmaps.FirstOrDefault(), result.ImportProperties.Code);
                    }
                };
                IntentController.Instance.ImportPhoto(properties);
            };
            UIUtility.ShowOptions(inputs.Activity.Resources.GetString(Resource.String.tools_options_filters), completion, inputs.Activity.Resources.GetString(Resource.String.foreground),
                inputs.Activity.Resources.GetString(Resource.String.background), inputs.Activity.Resources.GetString(Resource.String.cancel));
        }

        private void RecordButtonTapped()
        {
            IntentController.Instance.Record(inputs.Activity);
        }

        public void Setup(AppState inputs)
        {
            this.inputs = inputs;
        }

        public void ShowToolsOptions()
        {
            var builder = new AlertDialog.Builder(inputs.Activity);
            var contents = Android.Views.View.Inflate(inputs.Activity, Resource.Layout.ToolsOptionsView, null) as Android.Views.ViewGroup;
            // The record button is hidden below Lollipop. Its click handler is still attached
            // below, but the view is gone.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                // recording is only supported in lollipop or higher
                UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.recordButton).Visibility = ViewStates.Gone;
            }
            builder.SetView(contents);
            builder.SetTitle(Resource.String.tools_alert_title);
            builder.SetCancelable(true);
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) =>
            {
                // do nothing, just dismiss
            });
            // The handlers are attached after Show so each can dismiss the shown alert.
            var alert = builder.Show();
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.createNewAnimationButton).Click += (sender, e) =>
            {
                alert.Dismiss();
                StartFrames();
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.insertTextButton).Click += (sender, args) =>
            {
                alert.Dismiss();
                BaseInsertController.StartController<TextController>(inputs);
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.insertStampButton).Click += (sender, e) =>
            {
                alert.Dismiss();
                BaseInsertController.StartController<StampController>(inputs);
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.applyFilterButton).Click += (sender, e) =>
            {
                alert.Dismiss();
                StartFilters();
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.recordButton).Click += (sender, e) =>
            {
                alert.Dismiss();
                RecordButtonTapped();
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.cropButton).Click += (sender, e) =>
            {
                alert.Dismiss();
                // A new crop controller is created on each tap.
                CropController controller = new CropController();
                controller.Start(inputs);
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.resizeButton).Click += (sender, e) =>
            {
                alert.Dismiss();
                ResizeController controller = new ResizeController();
                controller.Start(inputs);
            };
        }
    }
}
