using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Shows a dialog for choosing a new project size, with a text box and a slider for each side
    /// and an option to keep the current aspect ratio. Moving a slider writes its value to its box.
    /// When the ratio is kept, UpdateAspect recomputes the other side and sets the sliders without
    /// raising their events, so the two handlers do not trigger each other. A box applies its value
    /// when it loses focus. OK re-validates both boxes and resizes the project after a not-undoable
    /// confirmation.
    /// </summary>
    public class ResizeController
    {
        /// <summary>
        /// Works on a generic first and second side: aspectRatio is first over second, and height
        /// callers pass swapped controls and the inverted ratio. With ratio 1 the second side
        /// copies the first.
        /// </summary>
        private void UpdateAspect(int newWidth, float aspectRatio, EditText widthBox, SliderWithText widthSlider, EditText heightBox, SliderWithText heightSlider, int maxSize)
        {
            int newHeight = newWidth;
            if (aspectRatio > 1.0f)
            {
                // When the first side is longer, the second side is first divided by the ratio.
                // With ratio 2 and a first side of 20, the second side is 10; that is below 16, so
                // it becomes 16 and the first side becomes 32.
                float hRatio = 1.0f / aspectRatio;
                newHeight = (int)(newWidth * hRatio);
                if (newHeight < minSize)
                {
                    // larger width side is too small, enlarge the small side
                    newHeight = minSize;
                    newWidth = (int)(newHeight * aspectRatio);
                }
                newWidth = Math.Max(newWidth, (int)(newHeight * aspectRatio));
            }
            else if (aspectRatio < 1.0f)
            {
                // When the first side is shorter, the second side is the larger one. With ratio
                // 0.5, a first side of 1500 and a maxSize of 2048, the second side would be 3000;
                // it is cut to 2048 and the first side becomes 1024.
                float wRatio = 1.0f / aspectRatio;
                newHeight = (int)(newWidth * wRatio);
                if (newHeight > maxSize)
                {
                    // smaller width side is too big, make it smaller
                    newHeight = maxSize;
                    newWidth = (int)(newHeight * aspectRatio);
                }
                newHeight = Math.Max(newHeight, (int)(newWidth * aspectRatio));
            }
            // The final clamp keeps both sides within minSize..maxSize, even when that departs
            // from the exact ratio.
            newWidth = Math.Min(maxSize, Math.Max(minSize, newWidth));
            newHeight = Math.Min(maxSize, Math.Max(minSize, newHeight));
            widthBox.Text = newWidth.ToString("D");
            // Setting the sliders without events keeps their ValueChanged handlers from calling
            // back into this method.
            widthSlider.SetValueNoEvent(newWidth);
            heightBox.Text = newHeight.ToString("D");
            heightSlider.SetValueNoEvent(newHeight);
        }

        public void Start(AppState inputs)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(inputs.Activity);
            var viewGroup = global::Android.Views.View.Inflate(inputs.Activity, Resource.Layout.layout_resize_dialog, null) as ViewGroup;
            EditText widthBox = UIUtility.FindViewByIdRecursive<EditText>(viewGroup, Resource.Id.layout_resize_dialog_width_box);
            EditText heightBox = UIUtility.FindViewByIdRecursive<EditText>(viewGroup, Resource.Id.layout_resize_dialog_height_box);
            SliderWithText widthSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(viewGroup, Resource.Id.layout_resize_dialog_width_slider);
            SliderWithText heightSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(viewGroup, Resource.Id.layout_resize_dialog_height_slider);
            CheckBox aspectRatioOption = UIUtility.FindViewByIdRecursive<CheckBox>(viewGroup, Resource.Id.layout_resize_dialog_option_aspect);
            // Width over height of the current project; the height handlers pass its inverse.
            float aspectRatio = (float)inputs.ProjectView.Width / inputs.ProjectView.Height;
            int minSize = DigitalRubyShared.YouDoodle.Settings.Instance.MinImageSize;
            int maxSize = DigitalRubyShared.YouDoodle.Settings.Instance.MaxImageSize;
            // maxSize is raised to the current width and height when they exceed the setting, so
            // the current size always fits the slider range.
            maxSize = Math.Max(Math.Max(maxSize, inputs.ProjectView.Width), inputs.ProjectView.Height);
            widthBox.Text = inputs.ProjectView.Width.ToString("D");
            heightBox.Text = inputs.ProjectView.Height.ToString("D");
            widthSlider.SetRange(minSize, maxSize, inputs.ProjectView.Width);
            heightSlider.SetRange(minSize, maxSize, inputs.ProjectView.Height);
            widthSlider.ValueChanged += (sender, e) =>
            {
                widthBox.Text = ((int)widthSlider.Value).ToString();
                if (aspectRatioOption.Checked)
                {
                    UpdateAspect((int)widthSlider.Value, aspectRatio, widthBox, widthSlider, heightBox, heightSlider, maxSize);
                }
            };
            heightSlider.ValueChanged += (sender, e) =>
            {
                heightBox.Text = ((int)heightSlider.Value).ToString();
                if (aspectRatioOption.Checked)
                {
                    // The ratio is inverted because height is the first side in this call.
                    UpdateAspect((int)heightSlider.Value, 1.0f / aspectRatio, heightBox, heightSlider, widthBox, widthSlider, maxSize);
                }
            };
            widthBox.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    int width;
                    // A value is applied only if it parses, lies within the range and differs from
                    // the slider, so leaving the box unchanged recomputes nothing.
                    if (int.TryParse(widthBox.Text, out width) && width >= minSize && width <= maxSize && width != (int)widthSlider.Value)
                    {
                        widthSlider.SetValueNoEvent(width);
                        if (aspectRatioOption.Checked)
                        {
                            UpdateAspect(width, aspectRatio, widthBox, widthSlider, heightBox, heightSlider, maxSize);
                        }
                    }
                }
            };
            heightBox.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    int height;
                    if (int.TryParse(heightBox.Text, out height) && height >= minSize && height <= maxSize && height != (int)heightSlider.Value)
                    {
                        heightSlider.SetValueNoEvent(height);
                        if (aspectRatioOption.Checked)
                        {
                            UpdateAspect(height, 1.0f / aspectRatio, heightBox, heightSlider, widthBox, widthSlider, maxSize);
                        }
                    }
                }
            };
            builder.SetView(viewGroup);
            builder.SetTitle(Resource.String.layout_resize_dialog_title);
            builder.SetCancelable(true);
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });
            builder.SetPositiveButton(Resource.String.ok, (sender, args) =>
            {
                int width, height;
                // Both boxes are checked again because a box can be edited and OK pressed without
                // it losing focus.
                if (int.TryParse(widthBox.Text, out width) && int.TryParse(heightBox.Text, out height) &&
                    width >= minSize && width <= maxSize && height >= minSize && height <= maxSize)
                {
                    UIUtility.ShowNotUndoableConfirm(() =>
                    {
                        inputs.ProjectView.ResizeTo(width, height);
                        inputs.ScrollView.RefreshContentView();
                    }, null);
                }
            });
            AlertDialog d = builder.Create();
            // Keeps the soft keyboard hidden when the dialog opens.
            d.Window.SetSoftInputMode(SoftInput.StateHidden);
            d.Show();
        }

        /// <summary>
        /// UpdateAspect clamps with this constant; inside Start and its lambdas, the local minSize
        /// read from settings hides it.
        /// </summary>
        private const int minSize = 16;
    }
}
