/*
 * Shows a foreground image, a background image and a composite of the two, with a button that
 * swaps the foreground and background. A swap exchanges the two views' drawables, then redraws the
 * composite bitmap from the original pair so the new foreground ends up on top.
 * SwapForegroundAndBackground flips on each swap, so an even number of swaps returns it to its
 * starting value. When the view's size changes, the image row switches between side-by-side for
 * landscape and stacked for portrait.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;
using Android.Graphics.Drawables;
using Android.Graphics;
using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    public class AndroidLayersView : ModalView
    {
        private LinearLayout layout;

        /// <summary>
        /// Expects all three image views to hold BitmapDrawable instances; any other drawable type
        /// makes the casts yield null and the method throws. The result bitmap is drawn into
        /// directly, so it must be mutable for the Canvas constructor to accept it.
        /// </summary>
        private void DoSwap()
        {
            BitmapDrawable fg = ForegroundImageView.Drawable as BitmapDrawable;
            BitmapDrawable bg = BackgroundImageView.Drawable as BitmapDrawable;
            BitmapDrawable result = ResultImageView.Drawable as BitmapDrawable;
            // fg and bg still refer to the drawables from before the swap, so the composite below
            // is built from the original pair.
            ForegroundImageView.SetImageDrawable(bg);
            BackgroundImageView.SetImageDrawable(fg);
            Canvas c = new Canvas(result.Bitmap);
            // Clear mode wipes every pixel to transparent, so nothing from the previous composite
            // shows through the new one.
            c.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);
            c.DrawBitmap(fg.Bitmap, 0.0f, 0.0f, null);
            // The old background is drawn last, so it lands on top; it is now the foreground
            // view's image, so the composite shows the new foreground over the new background.
            c.DrawBitmap(bg.Bitmap, 0.0f, 0.0f, null);
            ResultImageView.Invalidate();
            SwapForegroundAndBackground = !SwapForegroundAndBackground;
        }

        /// <summary>
        /// These lookups search the whole hierarchy, so they run after base.Initialize; titleLabel
        /// is inherited from the base class.
        /// </summary>
        protected override void Initialize(int layoutId)
        {
            base.Initialize(Resource.Layout.MenuItem_Finish);
            layout = UIUtility.FindViewByIdRecursive<LinearLayout>(this, Resource.Id.linear);
            ForegroundImageView = UIUtility.FindViewByIdRecursive<ImageView>(this, Resource.Id.imageViewFg);
            BackgroundImageView = UIUtility.FindViewByIdRecursive<ImageView>(this, Resource.Id.imageViewBg);
            ResultImageView = UIUtility.FindViewByIdRecursive<ImageView>(this, Resource.Id.imageViewResult);
            Button swapbutton = UIUtility.FindViewByIdRecursive<Button>(this, Resource.Id.buttonSwap);
            swapbutton.Click += (object sender, EventArgs e) => { DoSwap(); };
            titleLabel.Text = Context.GetString(Resource.String.Menu_Item_Layers);
        }

        /// <summary>
        /// Orientation is chosen from the new size: for example, w=1280 and h=720 gives a
        /// horizontal row, while a square or tall size gives a vertical stack.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // The orientation change is posted to the UI thread with a 50 ms delay instead of
            // being set inside this callback; w and h are captured from this call.
            UIUtility.RunOnUIThreadWithDelay(50, () =>
            {
                if (w > h)
                {
                    layout.Orientation = Android.Widget.Orientation.Horizontal;
                }
                else
                {
                    layout.Orientation = Android.Widget.Orientation.Vertical;
                }
            });
        }

        public AndroidLayersView(Context context)
            : base(context)
        {
        }

        public AndroidLayersView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public AndroidLayersView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        public ImageView ForegroundImageView { get; private set; }
        public ImageView BackgroundImageView { get; private set; }
        public ImageView ResultImageView { get; private set; }
        /// <summary>
        /// Toggled by DoSwap on each swap; it is public and settable, so callers can read or reset
        /// it.
        /// </summary>
        public bool SwapForegroundAndBackground { get; set; }
    }
}
