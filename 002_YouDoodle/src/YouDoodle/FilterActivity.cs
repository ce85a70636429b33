/*
 * Shows a photo, lets the user pick one colour-matrix filter and an intensity, and returns the
 * filtered bitmap. OnCreate takes the source from the shared direct bitmaps or, failing that, from
 * the file at the intent's uri, and cancels when there is neither. Picking a filter or moving the
 * slider renders a new result from the source. OK saves that result, or reopens the picker if no
 * filter has been applied yet. Cancel and a failed load both finish with Result.Canceled.
 */
using System;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;

using Uri = Android.Net.Uri;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Applies a colour filter to the bitmap it gets (BaseActivity.directBitmaps or the uri) and returns the result
    /// </summary>
    [Activity(Label = "Filters", Theme = "@style/Theme.Start")]
    public class FilterActivity : BaseActivity
    {
        // 4x5 colour matrices (rows r, g, b, a; the last column is an offset in 0-255)
        private static readonly float[][] filters =
        {
            new float[] { 0.299f, 0.587f, 0.114f, 0, 0,  0.299f, 0.587f, 0.114f, 0, 0,  0.299f, 0.587f, 0.114f, 0, 0,  0, 0, 0, 1, 0 },
            new float[] { 5.98f, 11.74f, 2.28f, 0, -2432,  5.98f, 11.74f, 2.28f, 0, -2432,  5.98f, 11.74f, 2.28f, 0, -2432,  0, 0, 0, 1, 0 },
            new float[] { 0.393f, 0.769f, 0.189f, 0, 0,  0.349f, 0.686f, 0.168f, 0, 0,  0.272f, 0.534f, 0.131f, 0, 0,  0, 0, 0, 1, 0 },
            new float[] { -1, 0, 0, 0, 255,  0, -1, 0, 0, 255,  0, 0, -1, 0, 255,  0, 0, 0, 1, 0 },
            new float[] { 1, 0, 0, 0, 60,  0, 1, 0, 0, 60,  0, 0, 1, 0, 60,  0, 0, 0, 1, 0 },
            new float[] { 1.5f, 0, 0, 0, -64,  0, 1.5f, 0, 0, -64,  0, 0, 1.5f, 0, -64,  0, 0, 0, 1, 0 },
            new float[] { 1.787f, -0.715f, -0.072f, 0, 0,  -0.213f, 1.285f, -0.072f, 0, 0,  -0.213f, -0.715f, 1.928f, 0, 0,  0, 0, 0, 1, 0 },
            new float[] { 1.15f, 0, 0, 0, 10,  0, 1, 0, 0, 0,  0, 0, 0.85f, 0, -10,  0, 0, 0, 1, 0 },
            new float[] { 1.1f, 0, 0, 0, 10,  0, 0.9f, 0, 0, 0,  0, 0, 1.1f, 0, 10,  0, 0, 0, 1, 0 }
        };
        /// <summary>
        /// The option picked from this list indexes filters, so the two arrays must keep the same
        /// order and length.
        /// </summary>
        private static readonly int[] filterNames =
        {
            Resource.String.Filter_Grayscale, Resource.String.Filter_BlackAndWhite, Resource.String.Filter_Sepia, Resource.String.Filter_Negative,
            Resource.String.Filter_Brightness, Resource.String.Filter_Contrast, Resource.String.Filter_Saturate, Resource.String.Filter_Temperature,
            Resource.String.Filter_Tint
        };

        /// <summary>
        /// The unfiltered input. Every render starts from it, so filters never stack.
        /// </summary>
        private Bitmap source;
        /// <summary>
        /// The latest render. It stays null until a filter is applied, and the OK button checks for
        /// that.
        /// </summary>
        private Bitmap result;
        /// <summary>
        /// -1 means no filter has been picked yet, and ApplyFilter then does nothing.
        /// </summary>
        private int filter = -1;
        private ImageView preview;
        private SliderWithText intensity;

        private void ApplyFilter()
        {
            if (filter < 0)
            {
                return;
            }

            // move from no change to the full filter by the intensity
            float t = intensity.Value / 100.0f;
            float[] m = new float[20];
            // Entries 0, 6, 12 and 18 are the diagonal of the 4x5 matrix, where the identity holds
            // 1. Each entry is blended linearly: a diagonal of 0.3 at intensity 50 becomes 1 +
            // (0.3 − 1) × 0.5 = 0.65, and an offset of 60 becomes 30.
            for (int i = 0; i < m.Length; i++)
            {
                float identity = (i % 6 == 0 ? 1.0f : 0.0f);
                m[i] = identity + (filters[filter][i] - identity) * t;
            }
            // Each call draws into a new ARGB bitmap of the source's size.
            result = Bitmap.CreateBitmap(source.Width, source.Height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(result);
            Paint paint = new Paint(PaintFlags.FilterBitmap);
            paint.SetColorFilter(new ColorMatrixColorFilter(new ColorMatrix(m)));
            canvas.DrawBitmap(source, 0.0f, 0.0f, paint);
            preview.SetImageBitmap(result);
        }

        private void PickFilter()
        {
            // One extra slot at the end holds the cancel option. That option, or any other index
            // outside the filter list, keeps the current filter.
            string[] names = new string[filterNames.Length + 1];
            for (int i = 0; i < filterNames.Length; i++)
            {
                names[i] = Resources.GetString(filterNames[i]);
            }
            names[filterNames.Length] = Resources.GetString(Resource.String.cancel);
            UIUtility.ShowOptions(Resources.GetString(Resource.String.Filters), (int index) =>
            {
                if (index >= 0 && index < filterNames.Length)
                {
                    filter = index;
                    ApplyFilter();
                }
            }, names);
        }

        private void Cancel()
        {
            SetResult(Result.Canceled);
            Finish();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // take the input, a cancel must leave no stale bitmap for the next import
            Bitmap[] direct = BaseActivity.directBitmaps;
            BaseActivity.directBitmaps = null;
            source = (direct != null && direct.Length != 0 ? direct[0] : null);
            // The file is read only when no direct bitmap came, UseDirectBitmaps is false, and the
            // uri has a path that exists.
            if (source == null && !UseDirectBitmaps && Uri?.Path != null && DigitalRubyShared.FileUtility.FileExists(Uri.Path))
            {
                source = BitmapFactory.DecodeFile(Uri.Path);
            }
            if (source == null)
            {
                Toast.MakeText(this, Resource.String.problem_getting_image, ToastLength.Long).Show();
                Cancel();
                return;
            }

            SetContentView(Resource.Layout.FilterActivity);
            preview = FindViewById<ImageView>(Resource.Id.imageView);
            preview.SetImageBitmap(source);
            intensity = FindViewById<SliderWithText>(Resource.Id.filterParameters);
            intensity.Caption = Resources.GetString(Resource.String.Intensity);
            intensity.TextSuffix = " %";
            intensity.IsInteger = true;
            intensity.CircleView.Visibility = Android.Views.ViewStates.Gone;
            intensity.SetRange(0.0f, 100.0f, 100.0f);
            // Every slider change re-renders from the source with the current filter.
            intensity.ValueChanged += (sender, e) => ApplyFilter();
            FindViewById<Button>(Resource.Id.filterPicker).Click += (sender, e) => PickFilter();
            FindViewById<Button>(Resource.Id.cancelButton).Click += (sender, e) => Cancel();
            FindViewById<Button>(Resource.Id.okButton).Click += async (sender, e) =>
            {
                if (result == null)
                {
                    PickFilter();
                    return;
                }
                // The result is written to the file uri held by IntentController before the
                // activity finishes.
                await SaveBitmapsAndFinish(new Bitmap[] { result }, new Uri[] { IntentController.Instance.FileUri });
            };

            // the options show over this activity once it is resumed (UIUtility.Activity)
            UIUtility.RunOnUIThreadWithDelay(0, PickFilter);
        }
    }
}
