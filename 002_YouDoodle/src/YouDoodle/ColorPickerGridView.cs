/*
 * Shows colors as fixed-size square cells in a horizontally scrolling grid that is split into
 * pages, each page exactly one view width. Colors go in through AddColor into an inner container.
 * SetupColors then sizes that container to Width times Pages, and ReloadColors rebuilds everything
 * after a short delay. On each scroll the container works out which pages overlap the viewport and
 * lays out cells only on pages it has not laid out yet. Taps and long presses on the container are
 * hit-tested against cell bounds and reported through the ColorSelected and ColorLongTapped
 * delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Called when a color in a color picker grid view is selected or long tapped
    /// </summary>
    public delegate void ColorPickerGridViewColorSelectedDelegate(ColorPickerGridView grid, ColorPickerIndividualColorView colorView);

    /// <summary>
    /// A scrollable list view of a set of colors with a specific attribution
    /// </summary>
    public class ColorPickerGridView : HorizontalScrollView
    {
        /// <summary>
        /// Single child of the scroll view; it holds the cells and is sized in SetupColors to span
        /// every page.
        /// </summary>
        private ColorPickerGridViewContainer container;
        /// <summary>
        /// Cell edge length in pixels; together with Padding it fixes how many cells fit on a page.
        /// </summary>
        public int ItemSize { get; set; } = (int)UIUtility.PointsToPixels(72.0f);
        public int Padding { get; set; } = (int)UIUtility.PointsToPixels(6.0f);
        /// <summary>
        /// Invoked with the grid and the tapped cell when a tap ends over a cell.
        /// </summary>
        public ColorPickerGridViewColorSelectedDelegate ColorSelected;
        /// <summary>
        /// Invoked when a long press begins over a cell; when null, the container skips the hit
        /// test entirely.
        /// </summary>
        public ColorPickerGridViewColorSelectedDelegate ColorLongTapped;

        public ColorPickerGridView(Context context) : base(context) { Initialize(); }
        public ColorPickerGridView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public ColorPickerGridView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }
        protected virtual void Initialize()
        {
            this.HorizontalScrollBarEnabled = false;
            container = new ColorPickerGridViewContainer(this.Context, this);
            this.AddView(container);
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            // Lets the container recompute the visible pages, so newly scrolled-in pages get laid
            // out before listeners are told.
            container.ParentScrolled();
            this.ScrollChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void Cleanup()
        {
            container.Cleanup();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Returns pooled cells to the shared cache and empties the container.
            Cleanup();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // change the number of colors displayable, reload the grid
            ReloadColors();
        }

        public void AddColor(SelectedColor c)
        {
            container.AddColor(c);
        }

        /// <summary>
        /// Counts whole cells that fit across one page, with Padding before each cell and at the
        /// left edge: width 480, ItemSize 72 and Padding 6 give (480 - 6) / 78 = 6.
        /// </summary>
        public int ColumnsPerPage { get { return (this.Width - Padding) / (ItemSize + Padding); } }
        /// <summary>
        /// Same rule vertically: height 240 gives (240 - 6) / 78 = 3 rows.
        /// </summary>
        public int RowsPerPage { get { return (this.Height - Padding) / (ItemSize + Padding); } }
        public int Pages
        {
            get
            {
                int itemsPerPage = ColumnsPerPage * RowsPerPage;
                // A view too small for one cell, or not yet measured, has no pages, which also
                // makes SetupColors size the container to zero width.
                if (itemsPerPage < 1)
                {
                    return 0;
                }
                // Rounds up so a partial last page still counts: 40 colors with 6 by 3 cells per
                // page gives ceil(40 / 18) = 3 pages.
                return (int)Math.Ceiling((float)container.ColorCount / itemsPerPage);
            }
        }

        /// <summary>
        /// Width of scrolling container
        /// </summary>
        public int ContainerWidth { get { return container.Width; } }

        public void ReloadColors()
        {
            // HACK: for some reason the hierarchy takes a bit of time to layout (fade transition delay?), 
            //  so we call this delayed and not inline
            UIUtility.RunOnUIThreadWithDelay(50,() =>
            {
                // Pooled cells go back to the cache and the color list empties, so a subclass
                // SetupColors starts from no colors.
                Cleanup();
                SetupColors();
            });
        }

        /// <summary>
        /// Subclasses add their colors first and then call this, because Pages, and so the
        /// container width, depends on the color count.
        /// </summary>
        public virtual void SetupColors()
        {
            // Jumps back to the first page because the page count may have changed.
            ScrollX = ScrollY = 0;
            container.Left = container.Top = 0;
            container.Right = this.Width * Pages;
            container.Bottom = this.Height;
            // The container's OnMeasure reads these layout parameters as its exact size.
            container.LayoutParameters = new FrameLayout.LayoutParams(container.Right, container.Bottom);
            // Computes the visible pages for the reset scroll position and requests layout for any
            // that are not yet laid out.
            container.ParentScrolled();
        }

        /// <summary>
        /// Scroll changed event, can be used to scroll a faux scrollbar
        /// </summary>
        public event EventHandler ScrollChanged;

        /// <summary>
        /// Holds every cell view, but adds a cell to its children and positions it only when its
        /// page first becomes visible; visiblePages holds the pages overlapping the viewport and
        /// viewedPages holds those already laid out.
        /// </summary>
        class ColorPickerGridViewContainer : ViewGroup
        {
            private readonly List<ColorPickerIndividualColorView> colors = new List<ColorPickerIndividualColorView>();
            private List<int> visiblePages = new List<int>();
            private HashSet<int> viewedPages = new HashSet<int>();
            private DigitalRubyShared.TapGestureRecognizer tapGesture;
			private DigitalRubyShared.LongPressGestureRecognizer longPressGesture;

            public ColorPickerGridViewContainer(Context context, ColorPickerGridView parent) : base(context)
            {
                tapGesture = new DigitalRubyShared.TapGestureRecognizer();
                // A tap is acted on only when the recognizer reaches Ended.
                tapGesture.Updated += (gesture, touches) =>
                {
                    if (gesture.State == GestureRecognizerState.Ended)
                    {
                        AttemptTap();
                    }
                };

                longPressGesture = new DigitalRubyShared.LongPressGestureRecognizer();
				// A long press acts as soon as it reaches Began, while the finger is still down.
				longPressGesture.Updated += (gesture, touches) =>
				{
					if (longPressGesture.State == GestureRecognizerState.Began)
					{
						AttemptLongTap();
					}
				};
			}

            /// <summary>
            /// Attempt a tap at the last TapX and TapY values
            /// </summary>
            private void AttemptTap()
            {
                ColorPickerIndividualColorView v = HitTestColor((int)tapGesture.TapX, (int)tapGesture.TapY);
                if (v != null)
                {
                    ColorPickerGridView parent = (ColorPickerGridView)this.Parent;
                    parent.ColorSelected?.Invoke(parent, v);
                }
            }

			/// <summary>
			/// Attempt a long tap at the last FocusX and FocusY values
			/// </summary>
			private void AttemptLongTap()
			{
                ColorPickerGridView parent = (ColorPickerGridView)this.Parent;
                if (parent.ColorLongTapped == null)
                {
                    return;
                }
                ColorPickerIndividualColorView v = HitTestColor((int)longPressGesture.FocusX, (int)longPressGesture.FocusY);
				if (v != null)
				{
					parent.ColorLongTapped?.Invoke(parent, v);
				}
			}

            protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            {
                // Takes its size from the layout parameters set in SetupColors rather than from
                // the measure specs the scroll view passes in.
                this.SetMeasuredDimension(LayoutParameters.Width, LayoutParameters.Height);
                MeasureChildren(widthMeasureSpec, heightMeasureSpec);
            }

            protected override void OnLayout(bool changed, int l, int t, int r, int b)
            {
                // There is nothing to place before the container has a size or any colors exist.
                if (r == 0 || b == 0 || colors.Count == 0)
                {
                    return;
                }
                ColorPickerGridView grid = (ColorPickerGridView)Parent;
                int rows = grid.RowsPerPage;
                int columns = grid.ColumnsPerPage;
                int itemsPerPage = rows * columns;
                int startColorIdx, currentX, currentY, pageX;
                // Spreads leftover width evenly across columns + 1 gaps, never below Padding:
                // width 480 with 6 columns of 72 gives (480 - 432) / 7 = 6 pixels.
                int gridPadding = Math.Max(grid.Padding, (grid.Width - (columns * grid.ItemSize)) / (columns + 1));
                int gridPaddingY = Math.Max(grid.Padding, (grid.Height - (rows * grid.ItemSize)) / (rows + 1));

                foreach (int gridPage in visiblePages)
                {
                    // Marks the page as laid out, so ParentScrolled stops requesting layout when
                    // this page shows again.
                    viewedPages.Add(gridPage);
                    startColorIdx = gridPage * itemsPerPage;
                    int column = 0;
                    currentY = gridPaddingY;
                    pageX = gridPage * grid.Width;
                    // Each pass places one cell; the loop ends after a full page or at the last
                    // color, so the final page may be only partly filled.
                    for (int row = 0; row < itemsPerPage && startColorIdx < colors.Count; row++)
                    {
                        // column++ yields the old value and the gap term then uses the new one, so
                        // cell c sits at pageX + c*ItemSize + (c+1)*gridPadding; with the numbers
                        // above, cells start at 6, 84, 162 and so on.
                        currentX = pageX + (column++ * grid.ItemSize) + (gridPadding * column);
                        ColorPickerIndividualColorView v = colors[startColorIdx++];
                        // Cells are attached lazily, the first time their page is laid out.
                        if (v.Parent == null)
                        {
                            this.AddView(v);
                        }
                        v.Left = currentX;
                        v.Top = currentY;
                        v.Right = currentX + grid.ItemSize;
                        v.Bottom = currentY + grid.ItemSize;
                        v.Layout(v.Left, v.Top, v.Right, v.Bottom);
                        // After the last column, wraps to the next row.
                        if (column == columns)
                        {
                            column = 0;
                            currentY += grid.ItemSize + gridPaddingY;
                        }
                    }
                }
            }

            internal void Cleanup()
            {
                foreach (ColorPickerIndividualColorView v in colors)
                {
                    // Only cells that still have a native peer and are visible go back to the
                    // pool; PutBackToCache also detaches each one from this container.
                    if (v.Handle != IntPtr.Zero && v.Visibility == ViewStates.Visible)
                    {
                        ColorPickerIndividualColorView.PutBackToCache(v);
                    }
                }
                colors.Clear();
                visiblePages.Clear();
                viewedPages.Clear();
                // Skips RemoveAllViews when the native view no longer exists, as can happen when
                // Cleanup runs from Dispose.
                if (this.Handle != IntPtr.Zero)
                {
                    RemoveAllViews();
                }
            }

            internal void AddColor(SelectedColor c)
            {
                // Takes a cell from the shared pool when one is free; the cell is not attached
                // until its page is laid out.
                ColorPickerIndividualColorView v = ColorPickerIndividualColorView.GetOrCreate(this.Context);
                v.Color = c;
                colors.Add(v);
            }

            public override bool DispatchTouchEvent(MotionEvent e)
            {
                // Children see the event first, then both recognizers get it; returning true keeps
                // the whole touch sequence coming to this container.
                base.DispatchTouchEvent(e);
                this.ProcessMotionEvent(tapGesture, e);
                this.ProcessMotionEvent(longPressGesture, e);
				return true;
            }

            public void ParentScrolled()
            {
                ColorPickerGridView grid = (ColorPickerGridView)Parent;

                visiblePages.Clear();
                if (grid.Width == 0)
                {
                    return;
                }
                // Finds the first and last page overlapping the viewport, clamped to the
                // container's last pixel: grid width 480, ScrollX 300 and container width 1440
                // give pages 0 to min(1439, 780) / 480 = 1.
                int minPage = grid.ScrollX / grid.Width;
                for (int maxPage = Math.Min(this.Width - 1, grid.ScrollX + grid.Width) / grid.Width, i = minPage; i <= maxPage; i++)
                {
                    visiblePages.Add(i);
                }
                // Layout is requested only when a visible page has not been laid out yet.
                if (!viewedPages.IsSupersetOf(visiblePages))
                {
                    this.RequestLayout();
                }
            }

            public int ColorCount { get { return colors.Count; } }

            private ColorPickerIndividualColorView HitTestColor(int x, int y)
            {
                // One rect is reused for every cell during the scan.
                Rect b = new Rect();
                foreach (ColorPickerIndividualColorView v in colors)
                {
					b.Set(v.Left, v.Top, v.Right, v.Bottom);
					// Compares the point with cell bounds, which OnLayout sets in container
					// coordinates; the first matching cell in list order wins.
					if (b.Contains(x, y))
                    {
                        return v;
                    }
                }
                return null;
            }
        }
    }
}
