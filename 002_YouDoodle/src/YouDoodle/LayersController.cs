/*
 * Shows the layers menu as a dialog and sends each choice to an operation on the project view. The
 * choices are adding an image layer through the insert controller, merging or masking between
 * foreground and background, replacing the background with an imported photo or solid color, and
 * previewing both layers with their composite. Merges and background changes first pass through a
 * not-undoable confirmation, and in those cases the dialog is dismissed only from inside the
 * confirmation callback. Masking and preview act at once.
 */
using System;
using System.Linq;

using Android.App;
using Android.Graphics;
using Android.Widget;

namespace com.digitalruby.youdoodle
{
    public class LayersController
    {
        /// <summary>
        /// Set by the constructor; every method reads the activity and the project view from it.
        /// </summary>
        private AppState inputs;

        /// <summary>
        /// Builds a preview screen with the foreground, the background and a composite of the two.
        /// The composite is drawn here rather than taken from the project view.
        /// </summary>
        private void ShowLayersPreview()
        {
            AndroidLayersView v = new AndroidLayersView(inputs.Activity);
            // A swap needs both a confirmed dismissal and the swap toggle set, and it runs behind
            // a not-undoable confirmation. On that path the view is popped only after the awaited
            // swap finishes. Every other dismissal pops it at once.
            v.Dismissed = (view, cancel) =>
            {
                if (!cancel && v.SwapForegroundAndBackground)
                {
                    UIUtility.ShowNotUndoableConfirm(async () =>
                    {
                        await inputs.ProjectView.SwapForegroundAndBackground();
                        UIUtility.PopView(view);
                    }, null);
                }
                else
                {
                    UIUtility.PopView(view);
                }
            };
            var foreground = inputs.ProjectView.GetForegroundPreviewBitmap(512);
            var background = inputs.ProjectView.GetBackgroundPreviewBitmap(512);
            v.ForegroundImageView.SetImageBitmap(foreground);
            v.BackgroundImageView.SetImageBitmap(background);
            // The composite takes the foreground preview's size. The background is drawn first, so
            // the foreground lands on top wherever it is opaque.
            var result = Bitmap.CreateBitmap(foreground.Width, foreground.Height, Bitmap.Config.Argb8888);
            var graphics = new Android.Graphics.Canvas(result);
            graphics.DrawBitmap(background, 0, 0, null);
            graphics.DrawBitmap(foreground, 0, 0, null);
            v.ResultImageView.SetImageBitmap(result);
            UIUtility.PushView(v);
        }

        private void ShowChangeBackgroundOptions()
        {
            ImportProperties properties = new ImportProperties();
            properties.Activity = inputs.Activity;
            // If the import produced no colors, the first bitmap (FirstOrDefault, so possibly
            // null) becomes the background. Otherwise the first color is used and any bitmaps are
            // ignored.
            properties.ImportAction = async (result) =>
            {
                if (result.Colors.Count == 0)
                {
                    await inputs.ProjectView.ChangeBackground(result.Bitmaps.FirstOrDefault());
                }
                else
                {
                    inputs.ProjectView.ChangeBackground(result.Colors.FirstOrDefault());
                }
            };
            properties.AllowSolidColorRGB = true;
            // The ratio is height over width. A 1080 by 1920 project gives 1920 / 1080 ≈ 1.78, and
            // a solid color is generated at exactly the project's pixel size.
            properties.AspectRatio = (float)inputs.ProjectView.Height / inputs.ProjectView.Width;
            properties.SolidColorWidth = inputs.ProjectView.Width;
            properties.SolidColorHeight = inputs.ProjectView.Height;
            // This code tags the import as a background selection.
            properties.Code = IntentController.CodeSelectPhotoBackground;
            IntentController.Instance.ImportPhoto(properties);
        }

        public LayersController(AppState inputs)
        {
            this.inputs = inputs;
        }

        /// <summary>
        /// The handlers are attached after Show. Each one captures the shown alert so it can
        /// dismiss it.
        /// </summary>
        public void ShowLayersOptions()
        {
            var builder = new AlertDialog.Builder(inputs.Activity);
            var contents = Android.Views.View.Inflate(inputs.Activity, Resource.Layout.LayersOptionsView, null) as Android.Views.ViewGroup;
            builder.SetView(contents);
            builder.SetTitle(Resource.String.layers_alert_title);
            builder.SetCancelable(true);
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) =>
            {
                // do nothing, just dismiss
            });
            var alert = builder.Show();
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.addLayerView).Click += (sender, args) =>
            {
                // No initial image is passed to the insert controller.
                BaseInsertController.StartControllerWithImage<InsertImageController>(inputs, null);
                alert.Dismiss();
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.mergeUpView).Click += (sender, args) =>
            {
                UIUtility.ShowNotUndoableConfirm(() =>
                {
                    inputs.ProjectView.MergeToForeground();
                    alert.Dismiss();
                }, null);
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.mergeDownView).Click += (sender, args) =>
            {
                UIUtility.ShowNotUndoableConfirm(() =>
                {
                    inputs.ProjectView.MergeToBackground();
                    alert.Dismiss();
                }, null);
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.maskUpView).Click += (sender, args) =>
            {
                inputs.ProjectView.MaskToForeground();
                alert.Dismiss();
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.changeBackgroundView).Click += (sender, args) =>
            {
                UIUtility.ShowNotUndoableConfirm(() =>
                {
                    ShowChangeBackgroundOptions();
                    alert.Dismiss();
                }, null);
            };
            UIUtility.FindViewByIdRecursive<Android.Views.View>(contents, Resource.Id.previewView).Click += (sender, args) =>
            {
                ShowLayersPreview();
                alert.Dismiss();
            };
        }
    }
}
