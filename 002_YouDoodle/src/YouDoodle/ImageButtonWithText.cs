/*
 * Builds a vertical tile, 100 by 110 points, with an image button in the top half and a centered,
 * possibly multi-line label in the bottom half. The image and text are read from XML styled
 * attributes, so when a constructor receives no attributes the tile is left with no children.
 * Clicks on the button or the label are both forwarded to PerformClick on the tile, so handlers
 * attached to the tile itself fire either way.
 */
using System;
using System.Text;
using System.Diagnostics;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Graphics;
using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class ImageButtonWithText : LinearLayout
    {
        private void Initialize(IAttributeSet attrs)
        {
            Orientation = Android.Widget.Orientation.Vertical;

            int w = (int)UIUtility.PointsToPixels(100.0f);
            int h = (int)UIUtility.PointsToPixels(110.0f);
            // Replaces any layout parameters with the fixed 100 by 110 point size; a parent that
            // assigns its own parameters later replaces these.
            LayoutParameters = new ViewGroup.LayoutParams(w, h);
            int padding = (int)UIUtility.PointsToPixels(6.0f);
            SetPadding(padding, padding, padding, padding);

            // set attributes in view if some were passed in
            if (attrs != null)
            {
                // The attributes are read first and the TypedArray is recycled right after, before
                // any child views are built.
                TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.ImageButtonWithText);
                string text = a.GetString(Resource.Styleable.ImageButtonWithText_attr_text);
                Drawable image = a.GetDrawable(Resource.Styleable.ImageButtonWithText_attr_image);
                a.Recycle();

                ImageButton button = new Android.Widget.ImageButton(Context);
                button.SetScaleType(ImageView.ScaleType.FitCenter);
                // The child is added before its LayoutParameters are changed, because AddView
                // supplies default parameters when a child has none, so they exist only after this
                // call.
                AddView(button);
                button.LayoutParameters.Width = w;
                // The button and the label each get half the tile's height, 55 points each.
                button.LayoutParameters.Height = h / 2;
                button.SetPadding(0, 0, 0, (int)UIUtility.PointsToPixels(6.0f));
                button.SetBackgroundColor(Android.Graphics.Color.Transparent);
                button.SetImageDrawable(image);
                // Forwarding to the parent's PerformClick lets callers subscribe once on the tile
                // rather than on each child.
                button.Click += (object sender, EventArgs e) => { PerformClick(); };

                // Make the label text to be displayed
                TextView label = new TextView(Context);
                label.Text = text;
                AddView(label);
                label.LayoutParameters.Width = w;
                label.LayoutParameters.Height = h / 2;
                label.TextAlignment = Android.Views.TextAlignment.Center;
                label.SetSingleLine(false);
                // The color is read through the activity's resources exposed by UIUtility, not
                // through this view's Context.
                label.SetTextColor(UIUtility.Activity.Resources.GetColor(Resource.Color.white));
                label.Gravity = GravityFlags.Center;
                // Marking the label clickable lets it receive taps and forward them to the tile.
                label.Clickable = true;
                label.Click += (object sender, EventArgs e) => { PerformClick(); };
            }
        }

        public ImageButtonWithText(Context context)
            : base(context)
        {
            Initialize(null);
        }

        public ImageButtonWithText(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(attrs);
        }

        public ImageButtonWithText(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(attrs);
        }
    }
}
