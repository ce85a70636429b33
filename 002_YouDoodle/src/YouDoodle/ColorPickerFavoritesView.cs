/*
 * A grid filled with the user's favorite colors from ColorPickerSettings, and the modal picker tab
 * that hosts it. A tap stores the tapped color in Color and then clicks OK, so the modal closes
 * with that color. A long tap opens a dialog that can remove or add the color as a favorite;
 * either choice updates ColorPickerSettings and then rebuilds the grid from it. The tab's Cancel
 * button is hidden.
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
    /// Grid of favorite colors
    /// </summary>
    public class ColorPickerFavoritesViewGrid : ColorPickerGridView
    {
        public ColorPickerFavoritesViewGrid(Context context) : base(context) { }
        public ColorPickerFavoritesViewGrid(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ColorPickerFavoritesViewGrid(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public override void SetupColors()
        {
            // Each favorite becomes a shared Color with its Hash as CustomFileName; all are added
            // before base.SetupColors so the base sees the full list.
            foreach (ColorPickerColor c in ColorPickerSettings.Instance.FavoriteColors)
            {
                DigitalRubyShared.Color col = new DigitalRubyShared.Color(c.Red, c.Green, c.Blue, c.Alpha);
                AddColor(new SelectedColor { Color = col, CustomFileName = c.Hash });
            }

            base.SetupColors();
        }
    }

    /// <summary>
    /// Favorites tab on color picker
    /// </summary>
    public class ColorPickerFavoritesView : ModalView, IColorChooser
    {
        private ColorPickerFavoritesViewGrid grid;

        public ColorPickerFavoritesView(Context context) : base(context) { }
        public ColorPickerFavoritesView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ColorPickerFavoritesView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void Initialize(int layoutId)
        {
            // The layoutId argument is not used; this tab's own layout is passed instead.
            base.Initialize(Resource.Layout.ColorPickerFavoritesView);

           View cancelButton = UIUtility.FindViewByIdRecursive<View>(this, Resource.Id.ColorPickerCancelButton);
            // Invisible rather than gone, so the button still keeps its space in the layout.
            cancelButton.Visibility = ViewStates.Invisible;
            grid = UIUtility.FindViewByIdRecursive<ColorPickerFavoritesViewGrid>(this, Resource.Id.ColorPickerGridView);

            // Color is set before the click so whatever handles OK reads the tapped color.
            grid.ColorSelected = delegate(ColorPickerGridView g, ColorPickerIndividualColorView v)
            {
                Color = v.Color;
                OkButton.PerformClick();
            };
            grid.ColorLongTapped = delegate(ColorPickerGridView g, ColorPickerIndividualColorView v)
            {
                ShowOptionsForLongTap(v);
            };
            titleLabel.Text = Resources.GetString(Resource.String.ColorPickerFavoriteColors);
        }

        private void ShowOptionsForLongTap(ColorPickerIndividualColorView v)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(UIUtility.Activity);
            // Removal matches on a new ColorPickerColor built from the view's color, then the grid
            // is rebuilt from the updated favorites.
            builder.SetNeutralButton(Resources.GetString(Resource.String.ColorPickerRemoveFavorite), delegate(object sender, DialogClickEventArgs args)
            {
                ColorPickerSettings.Instance.RemoveFavoriteColor(new ColorPickerColor(v.Color));
                ReloadColors();
            });
            // Adding is offered as well; the grid is again rebuilt from settings afterwards.
            builder.SetPositiveButton(Resources.GetString(Resource.String.ColorPickerInfoAddFavorite), delegate(object sender, DialogClickEventArgs args)
            {
                ColorPickerSettings.Instance.AddFavoriteColor(new ColorPickerColor(v.Color));
                ReloadColors();
            });
            // The empty handler only lets the dialog close with nothing changed.
            builder.SetNegativeButton(Resources.GetString(Resource.String.ColorPickerCancel), delegate(object sender, DialogClickEventArgs args) { });
            builder.Show();
        }

        /// <summary>
        /// Rebuilds the grid, which repopulates through SetupColors from the current favorites.
        /// </summary>
        public void ReloadColors()
        {
            grid.ReloadColors();
        }

        /// <summary>
        /// The current color
        /// </summary>
        public SelectedColor Color { get; set; }
    }
}
