/*
 * A grid of recently used colors from ColorPickerSettings and the modal picker tab that hosts it.
 * A tap stores the tapped color in Color and clicks OK so the modal closes with that color. The
 * tab's Cancel button is hidden, and unlike the favorites tab there is no long tap action.
 */
using System;

using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Grid of recent colors
    /// </summary>
    public class ColorPickerRecentViewGrid : ColorPickerGridView
    {
        public ColorPickerRecentViewGrid(Context context) : base(context) { }
        public ColorPickerRecentViewGrid(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ColorPickerRecentViewGrid(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public override void SetupColors()
        {
            // Recent colors are added in the order settings returns them, with the hash as
            // CustomFileName, before base.SetupColors runs.
            foreach (ColorPickerColor c in ColorPickerSettings.Instance.RecentColors)
            {
                DigitalRubyShared.Color col = new DigitalRubyShared.Color(c.Red, c.Green, c.Blue, c.Alpha);
                AddColor(new SelectedColor { Color = col, CustomFileName = c.Hash });
            }
            base.SetupColors();
        }
    }
    
    /// <summary>
    /// Recent color picker
    /// </summary>
    public class ColorPickerRecentView : ModalView, IColorChooser
    {
        public ColorPickerRecentView(Context context) : base(context) { }
        public ColorPickerRecentView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ColorPickerRecentView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void Initialize(int layoutId)
        {
            // The layoutId argument is not used; this tab's own layout is passed instead.
            base.Initialize(Resource.Layout.ColorPickerRecentView);

            View cancelButton = UIUtility.FindViewByIdRecursive<View>(this, Resource.Id.ColorPickerCancelButton);
            cancelButton.Visibility = ViewStates.Invisible;
            // A local is enough because the grid is needed only to attach the tap handler.
            var grid = UIUtility.FindViewByIdRecursive<ColorPickerRecentViewGrid>(this, Resource.Id.ColorPickerGridView);

            // Color is set before the click so whatever handles OK reads the tapped color.
            grid.ColorSelected = delegate(ColorPickerGridView g, ColorPickerIndividualColorView v)
            {
                Color = v.Color;
                OkButton.PerformClick();
            };
            titleLabel.Text = Resources.GetString(Resource.String.ColorPickerRecentColors);
        }

        /// <summary>
        /// The current color
        /// </summary>
        public SelectedColor Color { get; set; }
    }
}
