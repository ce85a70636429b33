/*
 * Shows pickable views in a horizontally scrolling grid with a set number of rows, filling each
 * row left to right before the next, and highlights the view the user taps. The outer scroll view
 * owns one inner content view that lays out the views kept in the children list. The sizes of both
 * views come from WidthForColumns and HeightForRows, which derive the column count from the child
 * count and Rows. Setting any layout property runs RecalculateLayout. Taps reach a tap recognizer
 * through DispatchTouchEvent, are mapped back to a grid index and go through HighlightView, which
 * raises HighlightedViewChanged.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using Java.Lang;
using Math = System.Math;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    public class PickerScrollViewHorizontal : HorizontalScrollView
    {
        /// <summary>
        /// Inner container that holds the pickable views; it reads all grid settings from the
        /// owning view rather than keeping its own.
        /// </summary>
        private class PickerScrollViewContentView : ViewGroup
        {
            private PickerScrollViewHorizontal v;

            public PickerScrollViewContentView(PickerScrollViewHorizontal v) : base(v.Context)
            {
                this.v = v;
            }

            protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            {
                // Its own size comes from the grid totals, not from the parent's measure specs.
                SetMeasuredDimension(v.WidthForColumns, v.HeightForRows);
                MeasureChildren(widthMeasureSpec, heightMeasureSpec);
            }

            protected override void OnLayout(bool changed, int l, int t, int r, int b)
            {
                int currentY = 0;
                int currentItemIndex = -1;
                int columns = v.Columns;
                int rowHeight = v.RowHeight;
                for (int i = 0; i < v.Rows; i++)
                {
                    int currentX = 0;
                    for (int j = 0; j < columns; j++)
                    {
                        // Children are placed row by row in list order, and the pre-increment
                        // stops the loop once every child is placed. For example, 5 children with
                        // 2 rows give 3 columns, so row 0 holds indexes 0 to 2 and row 1 stops
                        // after indexes 3 and 4.
                        if ((currentItemIndex = currentItemIndex + 1) >= v.children.Count)
                        {
                            break;
                        }

                        View c = v.children[currentItemIndex];
                        // Each child is forced into exactly one cell of ColumnWidth by RowHeight,
                        // whatever its measured size.
                        c.Left = currentX;
                        c.Top = currentY;
                        c.Right = currentX + v.ColumnWidth;
                        c.Bottom = currentY + v.RowHeight;
                        c.Layout(c.Left, c.Top, c.Right, c.Bottom);

                        currentX += (v.ColumnWidth + v.HorizontalSpacing);
                    }
                    currentY += (rowHeight + v.VerticalSpacing);
                }
            }
        }

        /// <summary>
        /// True while a delayed retry of RecalculateLayout is pending, so repeated property changes
        /// made before LayoutParameters exist queue only one retry.
        /// </summary>
        private bool requestingLayout;
        private PickerScrollViewContentView root;
        private int highlightedIndex;
        private int rows;
        private int rowHeight;
        private int verticalSpacing;
        private int horizontalSpacing;
        private int columnWidth;
        private TapGestureRecognizer tapGesture;
        private View highlightedView;

        /// <summary>
        /// The order of this list fixes each view's grid position and the index used for taps and
        /// highlighting. AddPickableView and RemovePickableView keep it in step with the content
        /// view's children.
        /// </summary>
        internal readonly List<View> children = new List<View>();

        public event EventHandler HighlightedViewChanged;

        public PickerScrollViewHorizontal(Context context) : base(context)
        {
            Initialize();
        }

        public PickerScrollViewHorizontal(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PickerScrollViewHorizontal(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Sizes are given in points and converted to pixels. The property setters below run
            // RecalculateLayout, which schedules a retry while LayoutParameters are still unset
            // during construction.
            rowHeight = (int)UIUtility.PointsToPixels(46);
            root = new PickerScrollViewContentView(this);
            AddView(root);
            HorizontalScrollBarEnabled = false;
            VerticalScrollBarEnabled = false;
            this.VerticalSpacing = (int)UIUtility.PointsToPixels(3);
            this.HorizontalSpacing = (int)UIUtility.PointsToPixels(3);
            this.ColumnWidth = (int)UIUtility.PointsToPixels(56);
            Rows = 2;

            tapGesture = new TapGestureRecognizer();
            tapGesture.PlatformSpecificView = this;
            // Only a completed tap selects a view.
            tapGesture.Updated += (gesture, touches) =>
            {
                if (gesture.State == GestureRecognizerState.Ended)
                {
                    HandleTap();
                }
            };
        }

        private void HandleTap()
        {
            if (children.Count == 0)
            {
                return;
            }
            int tapX = (int)tapGesture.TapX;
            int tapY = (int)tapGesture.TapY;
            tapX += ScrollX;
            tapY += ScrollY;
            // The tap is shifted by the scroll offset into content coordinates and divided by the
            // cell pitch. For example, with ColumnWidth 112, spacing 6 and RowHeight 92, a tap at
            // (250, 120) with no scroll hits column 250 / 118 = 2 and row 120 / 98 = 1. When 10
            // children give 5 columns, that is index 1 * 5 + 2 = 7.
            int selectedColumn = tapX / (ColumnWidth + HorizontalSpacing);
            int selectedRow = tapY / (RowHeight + VerticalSpacing);
            int selectedIndex = (selectedRow * Columns) + selectedColumn;
            // Taps in empty cells past the last view, or outside the grid, are ignored.
            if (selectedIndex < 0 || selectedIndex >= children.Count)
            {
                return;
            }
            highlightedIndex = selectedIndex;
            // Tapping the view that is already highlighted raises no event unless a subclass
            // forces one through IndexShouldForceChangeEvent.
            HighlightView(children[selectedIndex], true, IndexShouldForceChangeEvent(selectedIndex));
            Logger.WriteLine("Tapped on view at index {0}", selectedIndex);
        }

        private void HighlightView(View v, bool userInteraction, bool force)
        {
            if (object.ReferenceEquals(highlightedView, v) && !force)
            {
                // already highlighted, nothing to do
                return;
            }

            if (highlightedView != null)
            {
                // Resource id 0 clears the previous view's background before the focused drawable
                // moves to the new view.
                highlightedView.SetBackgroundResource(0);
            }
            highlightedView = v;
            highlightedView.SetBackgroundResource(Resource.Drawable.ThumbnailFocused);
            TriggerOnHighlightedViewChanged(userInteraction);
        }

        private void RecalculateLayout()
        {
            if (LayoutParameters == null)
            {
                // special case for initialization code where LayoutParameters haven't been set yet
                if (!requestingLayout)
                {
                    requestingLayout = true;
                    // The retry runs 50 ms later on the UI thread and keeps repeating until
                    // LayoutParameters exist.
                    UIUtility.RunOnUIThreadWithDelay(50, () =>
                    {
                        requestingLayout = false;
                        RecalculateLayout();
                    });
                }
                return;
            }
            requestingLayout = false;
            RequestLayout();
            // The scroll view fills its parent's width and is as tall as the rows need. The
            // content view is as wide as all the columns, so any width beyond the screen scrolls
            // horizontally.
            LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
            LayoutParameters.Height = this.HeightForRows;
            root.LayoutParameters.Width = this.WidthForColumns;
            root.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
        }

        /// <summary>
        /// The virtual hook runs before event subscribers are notified.
        /// </summary>
        protected void TriggerOnHighlightedViewChanged(bool userInteraction)
        {
            OnHighlightedViewChanged(userInteraction);
            HighlightedViewChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnHighlightedViewChanged(bool userInteraction)
        {
        }

        /// <summary>
        /// Subclasses return true to raise the change event even when the tapped view is already
        /// highlighted.
        /// </summary>
        protected virtual bool IndexShouldForceChangeEvent(int index)
        {
            return false;
        }

        /// <summary>
        /// Selects a view from code: out-of-range indexes are ignored, and reselecting the current
        /// view raises nothing.
        /// </summary>
        public void HighlightViewAtIndex(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                return;
            }
            this.highlightedIndex = index;
            HighlightView(children[index], false, false);
        }

        public void AddPickableView(View v)
        {
            children.Add(v);
            root.AddView(v);
        }

        public void RemovePickableView(View v)
        {
            children.Remove(v);
            root.RemoveView(v);
        }

        /// <summary>
        /// Works out how many rows are needed when as many columns as fit the current width are
        /// used. For example, Width 600, spacing 6 and ColumnWidth 112 give 594 / 118 = 5 columns,
        /// so 12 views need ceil(12 / 5) = 3 rows.
        /// </summary>
        public int RowsForWidth()
        {
            int width = this.Width - HorizontalSpacing;
            int cellSpace = ColumnWidth + HorizontalSpacing;
            int columns = width / cellSpace;
            return (int)Math.Ceiling((float)root.ChildCount / columns);
        }

        /// <summary>
        /// Fits as many rows as the parent's height allows, measured in points after subtracting
        /// the padding points, clamped between 1 and maxRows; maxRows 0 means use RowsForWidth. For
        /// example, a 150-point parent, padding 20 and 46-point rows give 130 / 46 = 2 rows.
        /// Returns true only when Rows changed, and false when this view's parent is missing or has
        /// no height yet.
        /// </summary>
        public bool CalculateRows(View parentView, int maxRows, int padding)
        {
            if (parentView == null || Parent == null || (Parent as View).Height < 1)
            {
                return false;
            }
            if (maxRows == 0)
            {
                maxRows = RowsForWidth();
            }
            int usableHeight = (int)UIUtility.PixelsToPoints(parentView.Height);
            usableHeight -= padding;
            int desiredRows = Math.Max(1, Math.Min(maxRows, usableHeight / (int)UIUtility.PixelsToPoints(RowHeight)));
            if (Rows != desiredRows)
            {
                Rows = desiredRows;
                return true;
            }
            return false;
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // The base dispatch runs first so child views still get the event, then the tap
            // recognizer sees it. True is returned whatever the base result, so the rest of the
            // gesture's events keep arriving here.
            base.DispatchTouchEvent(e);

            GestureRecognizerExtension.ProcessMotionEvent(this, tapGesture, e);
            return true;
        }

        /// <summary>
        /// Index of highlighted view
        /// </summary>
        public int HighlightedIndex { get { return highlightedIndex; } }

        /// <summary>
        /// Get the highlighted view
        /// </summary>
        public View HighlightedView { get { return highlightedView; } }

        /// <summary>
        /// Number of vertical rows
        /// </summary>
        public int Rows
        {
            get { return rows; }
            set
            {
                // Each layout setter recalculates only when the value actually changes.
                if (this.rows != value)
                {
                    this.rows = value;
                    RecalculateLayout();
                }
            }
        }

        /// <summary>
        /// Vertical size of each row if the views don't fill the rows, may be clipped if the views are too large
        /// </summary>
        public int RowHeight
        {
            get { return this.rowHeight; }
            set
            {
                if (this.rowHeight != value)
                {
                    this.rowHeight = value;
                    RecalculateLayout();
                }
            }
        }

        /// <summary>
        /// Horizontal size of each column if the views don't fill the columns, may be clipped if the views are too large
        /// </summary>
        public int ColumnWidth
        {
            get { return this.columnWidth; }
            set
            {
                if (this.columnWidth != value)
                {
                    this.columnWidth = value;
                    RecalculateLayout();
                }
            }
        }

        /// <summary>
        /// Spacing between views vertically.
        /// </summary>
        public int VerticalSpacing
        {
            get { return verticalSpacing; }
            set
            {
                if (this.verticalSpacing != value)
                {
                    this.verticalSpacing = value;
                    RecalculateLayout();
                }
            }
        }

        /// <summary>
        /// Spacing between views horizontally
        /// </summary>
        public int HorizontalSpacing
        {
            get { return horizontalSpacing; }
            set
            {
                if (this.horizontalSpacing != value)
                {
                    this.horizontalSpacing = value;
                    RecalculateLayout();
                }
            }
        }

        /// <summary>
        /// Get the number of columns
        /// </summary>
        private int Columns { get { return (int)Math.Ceiling((float)children.Count / Rows); } }

        /// <summary>
        /// Get the width for the number of columns we have.
        /// </summary>
        public int WidthForColumns
        {
            get
            {
                int columns = Columns;
                // Spacing is counted on both sides of every column: 5 columns of 112 with spacing
                // 6 give 6 * 6 + 560 = 596.
                return HorizontalSpacing * (columns + 1) + (ColumnWidth * columns);
            }
        }

        /// <summary>
        /// Get the height for the number of rows we have
        /// </summary>
        public int HeightForRows
        {
            // Same pattern vertically: 2 rows of 92 with spacing 6 give 6 * 3 + 184 = 202.
            get { return VerticalSpacing * (Rows + 1) + (Rows * RowHeight); }
        }
    }
}
