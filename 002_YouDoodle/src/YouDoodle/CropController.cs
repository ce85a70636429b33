/*
 * Lets the user crop, rotate and flip the whole project. The project view is flattened into one
 * bitmap and shown in a rectangle-only crop view with a confirm control. When that view is
 * dismissed without cancel, its rectangle, rotation and flips are applied back to the project
 * view, and then the view is popped.
 */
using System;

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
    public class CropController
    {
        /// <summary>
        /// Start a crop
        /// </summary>
        /// <param name="inputs">App state</param>
        public void Start(AppState inputs)
        {
            // crop uses a single bitmap, so make a rendering of the project view
            Bitmap bitmap = Bitmap.CreateBitmap(inputs.ProjectView.Width, inputs.ProjectView.Height, Bitmap.Config.Argb8888);
            inputs.ProjectView.RenderTo(new Android.Graphics.Canvas(bitmap), true);
            CropView cropView = new CropView(inputs.Activity);
            cropView.RectangleOnly = true;
            cropView.ShowConfirm = true;
            cropView.SetInputBitmap(bitmap);
            // The crop view is popped on both confirm and cancel. On confirm, the scroll view
            // refreshes only after the awaited crop has completed.
            cropView.Dismissed += async (view, cancel) =>
            {
                if (!cancel)
                {
                    await inputs.ProjectView.CropTo(cropView.FinalRectangle, cropView.RotateDegrees, cropView.FlipHorizontal, cropView.FlipVertical);
                    inputs.ScrollView.RefreshContentView();
                }
                UIUtility.PopView(view);
            };
            UIUtility.PushView(cropView);
        }
    }
}
