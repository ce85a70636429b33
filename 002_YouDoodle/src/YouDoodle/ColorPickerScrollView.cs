/*
 * Shows a horizontal strip of color and texture swatches and tracks which SelectedColor is chosen.
 * A texture index can differ from a strip position when the transparent entry (index 1) is hidden,
 * so the code maps between the two in both directions. Position 0 shows the erase-palette image.
 * When the user taps it, a modal full color picker opens, and confirming that picker replaces the
 * selection and raises the change event again.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class ColorPickerScrollView : PickerScrollViewHorizontal
    {
        private SelectedColor selectedColor;

        private void Initialize()
        {
            // Extended swatches are shown by default; callers may turn this off before
            // PopulateColors.
            ShowExtended = true;
        }

        private void SelectColorView()
        {
            // Maps a texture index to a strip position. With the transparent entry hidden, every
            // index above 0 shifts down by one, so color index 3 is highlighted at position 2.
            int index = selectedColor.ColorIndex;
            if (!ShowTransparent && index > 0)
            {
                index--;
            }
            HighlightViewAtIndex(index);
        }

        protected override bool IndexShouldForceChangeEvent(int index)
        {
            // Position 0 raises the change event even when it is already highlighted, so tapping
            // it again reopens the full picker.
            return (index == 0);
        }

        protected override void OnHighlightedViewChanged(bool userInteraction)
        {
            // This is the reverse of SelectColorView. With transparent hidden, position 2 maps
            // back to texture index 3, while position 0 stays 0.
            int index = HighlightedIndex;
            if (index > 0 && !ShowTransparent)
            {
                index++;
            }
            if (index == 0)
            {
                // Only a real tap opens the modal; a change made in code at position 0 leaves the
                // selection as it is.
                if (userInteraction)
                {
                    ColorPickerModalView view = new ColorPickerModalView(Context);
                    view.ColorPicker.Activity = UIUtility.Activity;
                    view.ColorPicker.AllowImport = ShowExtended;
                    view.ColorPicker.Color = selectedColor;
                    UIUtility.PushView(view);
                    // Cancelling keeps the previous color. Confirming adopts the picker's color
                    // and raises the change event with userInteraction false, so listeners update
                    // without a second modal opening.
                    view.Dismissed = (v, cancel) =>
                    {
                        if (!cancel)
                        {
                            selectedColor = view.ColorPicker.Color;
                            TriggerOnHighlightedViewChanged(false);
                        }
                        UIUtility.PopView(view);
                        // Cleanup runs after the view is popped and receives the cancel flag.
                        view.ColorPicker.Cleanup(cancel);
                    };
                }
            }
            else
            {
                // Swatches at positions other than 0 build a fresh selection from the texture
                // manager's color for that index.
                selectedColor = new SelectedColor
                {
                    ColorIndex = index,
                    Color = TextureManager.Instance.GetColor(index)
                };
            }
        }

        public ColorPickerScrollView(Context context) : base(context) { Initialize(); }
        public ColorPickerScrollView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }
        public ColorPickerScrollView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { Initialize(); }

        public void PopulateColors()
        {
            // Each swatch gets 4 points of padding, converted to pixels for the screen density.
            int padding = (int)UIUtility.PointsToPixels(4.0f);
            for (int i = 0; i < TextureManager.Instance.TextureCount; i++)
            {
                // Index 1 is skipped when transparent is hidden. That matches the one-step shift
                // used in SelectColorView and OnHighlightedViewChanged.
                if (i == 1 && !ShowTransparent)
                {
                    // don't allow transparent, go to next tool
                    continue;
                }
                else if (i > 0 && !ShowExtended && !TextureManager.Instance.HasColor(i))
                {
                    // skip extended tools unless ShowExtended is true
                    continue;
                }
                ImageView view = new ImageView(Context);

                // for some reason reusing the selected colors crashed, so don't re-use for now
                SelectedColor sc = new SelectedColor { ColorIndex = i };
                // Slot 0 shows the erase-palette drawable, scaled to fit, instead of a texture
                // thumbnail.
                if (i == 0)
                {
                    view.SetImageBitmap(BitmapFactory.DecodeResource(this.Context.Resources, Resource.Drawable.erasepalette));
                    view.SetScaleType(ImageView.ScaleType.FitCenter);
                }
                else
                {
                    view.SetImageBitmap(TextureManager.Instance.GetThumbnailImage<Bitmap>(sc, false));
                }
                view.SetPadding(padding, padding, padding, padding);
                AddPickableView(view);
            }
        }

        public SelectedColor SelectedColor
        {
            get { return selectedColor; }
            // Assigning a color also moves the highlight to its swatch, so PopulateColors must
            // have run first.
            set { selectedColor = value; SelectColorView(); }
        }

        public bool ShowTransparent { get; set; }

        public bool ShowExtended { get; set; }
    }
}
