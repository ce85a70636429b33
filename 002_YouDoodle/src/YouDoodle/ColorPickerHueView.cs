/*
 * Builds a paged grid of HSV swatches, one page per hue, and the modal picker tab that hosts it.
 * Next to the grid, a guide strip and a crosshair mark where the grid is scrolled. Scrolling the
 * grid moves the crosshair across the slider by the same fraction. Dragging on the guide strip
 * scrolls the grid by that fraction, through a pan gesture recognizer fed with the strip's raw
 * touches. A tap on a swatch stores it in Color and clicks OK.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Hue selector, which is a custom grid view
    /// </summary>
    public class ColorPickerHueViewGrid : ColorPickerGridView
    {
        public ColorPickerHueViewGrid(Context context) : base(context) { }
        public ColorPickerHueViewGrid(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ColorPickerHueViewGrid(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        /// <summary>
        /// Override to add hue colors
        /// </summary>
        public override void SetupColors()
        {
            // Each hue fills exactly one page of rows times columns, so there are 12 pages in
            // total.
            int rowsPerPage = RowsPerPage;
            int columnsPerPage = ColumnsPerPage;
            int itemsPerPage = rowsPerPage * columnsPerPage;
            // Half steps keep brightness at or above 0.5: with 4 rows rowPercent is 0.125, giving
            // brightness 1.0, 0.875, 0.75 and 0.625.
            float rowPercent = (1.0f / (rowsPerPage * 2.0f));
            // Saturation starts at 0.25: with 4 columns colPercent is 0.125, giving 0.25, 0.375,
            // 0.5 and 0.625 across a row.
            float colPercent = (1.0f / (columnsPerPage * 2.0f));
            float[] hsv = new float[3];

            // http://stackoverflow.com/questions/6630920/most-prominent-hue-from-an-image
            for (int h = 0; h < 12; h++)
            {
                // Twelve hues 30 degrees apart cover 0 to 330, added in order, so page n holds hue
                // n * 30.
                float hue = (h * 30.0f);

                for (int i = 0; i < itemsPerPage; i++)
                {
                    // Swatches are laid out row by row: with 4 columns, i = 5 is row 1, column 1.
                    int row = i / columnsPerPage;
                    float saturation = ((i % columnsPerPage) * colPercent) + 0.25f;
                    float brightness = 1.0f - (row * rowPercent);
                    hsv[0] = hue;
                    hsv[1] = saturation;
                    hsv[2] = brightness;
                    // HSVToColor takes hue in degrees and saturation and value from 0 to 1, and
                    // returns an opaque color.
                    Android.Graphics.Color color = Android.Graphics.Color.HSVToColor(hsv);
                    DigitalRubyShared.Color c = new DigitalRubyShared.Color(color.R, color.G, color.B, color.A);
                    AddColor(new SelectedColor { Color = c });
                }
            }

            // Called after all 12 pages are added, so the base works on the complete set.
            base.SetupColors();
        }
    }

    /// <summary>
    /// Hue tab on color picker
    /// </summary>
    public class ColorPickerHueView : ModalView, IColorChooser
    {
        private ColorPickerHueViewGrid hueView;
        private View hueSlider;
        private ImageView hueColorGuide;
        private ImageView crossHairs;
        private PanGestureRecognizer panGesture;

        public ColorPickerHueView(Context context) : base(context) { }
        public ColorPickerHueView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ColorPickerHueView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void Initialize(int layoutId)
        {
            base.Initialize(Resource.Layout.ColorPickerHueView);

            hueView = UIUtility.FindViewByIdRecursive<ColorPickerHueViewGrid>(this, Resource.Id.ColorPickerHueViewGrid);
            hueSlider = UIUtility.FindViewByIdRecursive<View>(this, Resource.Id.ColorPickerHueSlider);
            hueColorGuide = UIUtility.FindViewByIdRecursive<ImageView>(this, Resource.Id.ColorPickerHueColorGuide);
            crossHairs = UIUtility.FindViewByIdRecursive<ImageView>(this, Resource.Id.ColorPickerHueCrossHairs);

            hueView.ColorSelected = delegate(ColorPickerGridView g, ColorPickerIndividualColorView v)
            {
                Color = v.Color;
                OkButton.PerformClick();
            };
            hueView.ScrollChanged += delegate(object sender, EventArgs e)
            {
                // The scroll position as a fraction of the grid's content width: ScrollX 600 over
                // 2400 gives 0.25, which on a 200 wide slider puts the crosshair at a left margin
                // of 50.
                float pct = (float)hueView.ScrollX / ((ViewGroup)hueView.GetChildAt(0)).Width;
                int xMargin = (int)(hueSlider.Width * pct);
                (crossHairs.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = xMargin;
                // The margin change only shows after a new layout pass.
                hueSlider.RequestLayout();
            };
            View cancelButton = UIUtility.FindViewByIdRecursive<View>(this, Resource.Id.ColorPickerCancelButton);
            cancelButton.Visibility = ViewStates.Invisible;
            panGesture = new PanGestureRecognizer();
            // The recognizer measures its focus point against the guide image.
            panGesture.PlatformSpecificView = hueColorGuide;
            panGesture.Updated += delegate(GestureRecognizer gesture, System.Collections.Generic.ICollection<GestureTouch> touches)
            {
                if (panGesture.State == GestureRecognizerState.Executing)
                {
                    // The touch's fraction across the guide maps to that fraction of
                    // ContainerWidth, capped at the last position that still fills the view: with
                    // container 2400 and view 600, a touch at 90% gives 2160, capped to 1800.
                    float pct = (float)panGesture.FocusX / hueColorGuide.Width;
                    int newScrollX = (int)Math.Min(((float)hueView.ContainerWidth) - hueView.Width, hueView.ContainerWidth * pct);
                    hueView.ScrollX = newScrollX;
                }
            };
            // Raw touches are fed to the pan recognizer, and marking them handled keeps the guide
            // receiving the rest of the gesture.
            hueColorGuide.Touch += delegate(object sender, View.TouchEventArgs e)
            {
                hueColorGuide.ProcessMotionEvent(panGesture, e.Event);
                e.Handled = true;
            };
            titleLabel.Text = Resources.GetString(Resource.String.ColorPickerHueColors);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        /// <summary>
        /// The current color
        /// </summary>
        public SelectedColor Color { get; set; }
    }
}
