/*
 * Static UI helpers for dialogs, modal views, point-pixel conversion and view lookup. The dialogs
 * use the shared Activity and PushView uses DefaultContainer, so both must be set before these
 * helpers are used. Dialogs must be shown on the UI thread, so the helpers called from worker
 * threads (ShowError, DownloadPackageImage) switch to it first.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// UI helpers: dialogs, modal views over the current activity, units and views
    /// </summary>
    public static class UIUtility
    {
        public static Activity Activity { get; set; }
        public static ViewGroup DefaultContainer { get; set; }
        public static int LeftMargin { get; set; }

        /// <summary>
        /// Example: 10 points at ScreenScale 3 gives 30 pixels.
        /// </summary>
        public static float PointsToPixels(float points)
        {
            return points * DeviceInfo.ScreenScale;
        }

        public static float PixelsToPoints(float pixels)
        {
            return pixels / DeviceInfo.ScreenScale;
        }

        /// <summary>
        /// Posts to the main looper; even a 0 delay runs after the current message, so code that is
        /// still running finishes first.
        /// </summary>
        public static void RunOnUIThreadWithDelay(int milliseconds, Action action)
        {
            new Handler(Looper.MainLooper).PostDelayed(action, milliseconds);
        }

        /// <summary>
        /// Depth-first search that returns the first match. A view with the matching id that is not
        /// a T gives null at once, and its children are not searched.
        /// </summary>
        public static T FindViewByIdRecursive<T>(this View view, int id) where T : View
        {
            if (view.Id == id)
            {
                return view as T;
            }
            ViewGroup group = view as ViewGroup;
            if (group != null)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    T found = FindViewByIdRecursive<T>(group.GetChildAt(i), id);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public static void HideKeyboard(this View view)
        {
            ((InputMethodManager)view.Context.GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(view.WindowToken, 0);
        }

        /// <summary>
        /// The view is added last and sized to fill the container.
        /// </summary>
        public static void PushView(View view)
        {
            DefaultContainer.AddView(view, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public static void PopView(View view)
        {
            RemoveFromParent(view);
        }

        /// <summary>
        /// A view without a parent is left as it is.
        /// </summary>
        public static void RemoveFromParent(View view)
        {
            (view.Parent as ViewGroup)?.RemoveView(view);
        }

        public static void UpdateMarginsForModal(ModalView modal, View content)
        {
            ViewGroup.MarginLayoutParams layoutParams = content?.LayoutParameters as ViewGroup.MarginLayoutParams;
            if (layoutParams == null)
            {
                return;
            }

            // keep a margin around the content and center it on wide screens
            int margin = (int)PointsToPixels(10.0f);
            // Example: modal 2400 px wide at scale 3: 600 points is 1800 px, so (2400 - 1800) / 2
            // = 300 px per side; at 1080 px wide the result is negative and the 30 px minimum is
            // used.
            int horizontalMargin = Math.Max(margin, (modal.Width - (int)PointsToPixels(600.0f)) / 2);
            layoutParams.SetMargins(horizontalMargin, margin, horizontalMargin, margin);
            content.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// Builds on the shared Activity and must run on the UI thread.
        /// </summary>
        public static void ShowAlert(string title, string text)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(title);
            builder.SetMessage(text);
            builder.SetPositiveButton(Resource.String.ok, (sender, args) => { });
            builder.Show();
        }

        public static void ShowErrorText(string text)
        {
            ShowAlert(Activity.Resources.GetString(Resource.String.DrawText_Error), text);
        }

        /// <summary>
        /// Logs the exception, then shows the message on the UI thread, or ex.Message when message
        /// is blank.
        /// </summary>
        public static void ShowError(Exception ex, string message)
        {
            Logger.WriteLine("Error: {0} {1}", message, ex);
            Activity.RunOnUiThread(() => ShowErrorText(string.IsNullOrWhiteSpace(message) ? ex.Message : message));
        }

        public static void ShowOptions(string title, Action<int> action, params string[] options)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            if (title != null)
            {
                builder.SetTitle(title);
            }
            // The action gets the tapped option's index in options.
            builder.SetItems(options, (sender, args) => action(args.Which));
            builder.Show();
        }

        public static void ShowNotUndoableConfirm(Action yes, Action no)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            builder.SetMessage(Resource.String.Text_CannotUndoProceed);
            // no may be null; yes must not be.
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) => no?.Invoke());
            builder.SetPositiveButton(Resource.String.ok, (sender, args) => yes());
            builder.Show();
        }

        /// <summary>
        /// background runs on the thread pool. On an exception the error is shown and completion is
        /// skipped. finally dismisses the dialog on both paths, so completion runs only after a
        /// success, with the dialog already closed.
        /// </summary>
        public static async void ShowGenericProgress(string text, Action background, Action completion)
        {
            ProgressDialog progress = ProgressDialog.Show(Activity, text, string.Empty);
            try
            {
                await Task.Factory.StartNew(background);
            }
            catch (Exception ex)
            {
                ShowError(ex, null);
                return;
            }
            finally
            {
                progress.Dismiss();
            }
            completion();
        }

        public static void AskForFileName(string title, string defaultName, Action<string> completion)
        {
            EditText fileName = new EditText(Activity) { Text = defaultName };
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(title);
            builder.SetView(fileName);
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });
            // The raw text is passed on, even if empty.
            builder.SetPositiveButton(Resource.String.ok, (sender, args) => completion(fileName.Text));
            builder.Show();
        }

        public static void AskForNumber(string message, float minValue, float maxValue, float value, Action<float> completion)
        {
            EditText number = new EditText(Activity) { Text = value.ToString() };
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(message);
            builder.SetView(number);
            builder.SetNegativeButton(Resource.String.cancel, (sender, args) => { });
            builder.SetPositiveButton(Resource.String.ok, (sender, args) =>
            {
                float result;
                // Text that does not parse closes the dialog with no callback. A parsed value is
                // clamped: with min 1 and max 10, 25 becomes 10.
                if (float.TryParse(number.Text, out result))
                {
                    completion(Math.Max(minValue, Math.Min(maxValue, result)));
                }
            });
            builder.Show();
        }

        public static void DownloadPackageImage(PackageImage image, Action<Bitmap, PackageImage> completion)
        {
            ProgressDialog progress = ProgressDialog.Show(Activity, Activity.Resources.GetString(Resource.String.loading), string.Empty);
            YouDoodleApi.DownloadImage(image.Url, null, (req) =>
            {
                // the callback runs on a worker thread, decode there
                Bitmap bitmap = (req.Success ? BitmapFactory.DecodeFile(req.FinalFile) : null);
                // Dismissing the dialog and calling completion happen on the UI thread.
                RunOnUIThreadWithDelay(0, () =>
                {
                    progress.Dismiss();
                    completion(bitmap, image);
                });
            });
        }
    }
}
