// Stands in for Android.Widget adapters and adapter views: BaseAdapter, ArrayAdapter, AdapterView, AbsListView, ListView, GridView, Spinner
// (a view is made for every item and laid out; a tap on an item, or PerformItemClick, raises ItemClick).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidStub;

namespace Android.Widget
{
    /// <summary>
    /// Each AdapterView child comes from the adapter through Populate, which runs only after the
    /// data changed and makes one view per item, reusing old views as convertView. AbsListView
    /// measures and lays these out as rows of cols columns, while Spinner lays out only the
    /// selected item. Unlike Android, which creates and recycles views only for the visible rows,
    /// this stub makes a view for every item in the adapter.
    /// </summary>
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }
    public enum StretchMode { NoStretch = 0, StretchSpacing = 1, StretchColumnWidth = 2, StretchSpacingUniform = 3 }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }
    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    /// <summary>Items shown as the text of a TextView: the layout resource's root, or its view with textViewResourceId.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        internal readonly List<object> items = new List<object>();
        private readonly int resource, textViewResourceId;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) { Context = context; this.resource = resource; this.textViewResourceId = textViewResourceId; }

        public Context Context { get; }
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object;
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // With resource 0 this stub creates a plain TextView; Android would try to inflate
            // resource 0 and throw Resources.NotFoundException.
            View v = convertView ?? (resource != 0 ? LayoutInflater.From(Context).Inflate(resource, parent, false) : new TextView(Context));
            TextView t = textViewResourceId != 0 ? v.FindViewById<TextView>(textViewResourceId) : v as TextView;
            if (t == null) throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            t.Text = items[position]?.ToString() ?? "";
            return v;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource) { Add(objects); }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource) { Add(objects); }

        private void Add(IEnumerable<T> objects) { if (objects != null) foreach (T o in objects) items.Add(o); }
        public new T GetItem(int position) => (T)items[position];
        public void Add(T item) { items.Add(item); NotifyDataSetChanged(); }
        public void AddAll(ICollection<T> collection) { Add(collection); NotifyDataSetChanged(); }
        public void Clear() { items.Clear(); NotifyDataSetChanged(); }
    }

    public abstract class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public const int InvalidPosition = -1;
        private IAdapter adapter;
        private bool dataChanged;
        internal readonly List<View> itemViews = new List<View>();

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal IAdapter RawAdapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= OnDataChanged;
                adapter = value;
                if (adapter is BaseAdapter b) b.Changed += OnDataChanged;
                OnDataChanged();
            }
        }

        internal virtual void OnDataChanged() { dataChanged = true; RequestLayout(); }

        public int Count => adapter?.Count ?? 0;
        public long GetItemIdAtPosition(int position) => position >= 0 && position < Count ? adapter.GetItemId(position) : long.MinValue;

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        internal void FireItemSelected(int position)
        {
            if (position >= 0 && position < Count) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, position < itemViews.Count ? itemViews[position] : null, position, adapter.GetItemId(position)));
        }

        /// <summary>Makes a child view for every item (when the data changed), reusing the old views as convertView.</summary>
        internal void Populate()
        {
            if (!dataChanged) return;
            dataChanged = false;
            var old = new List<View>(itemViews);
            RemoveAllViews();
            itemViews.Clear();
            for (int i = 0; i < Count; i++)
            {
                View v = adapter.GetView(i, i < old.Count ? old[i] : null, this);
                if (v == null) continue;
                (v.Parent as ViewGroup)?.RemoveView(v);
                itemViews.Add(v);
                AddView(v, v.LayoutParameters ?? GenerateDefaultLayoutParams());
            }
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is AbsListView.LayoutParams ? p : new AbsListView.LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new AbsListView.LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is AbsListView.LayoutParams;

        internal static int HeightSpec(View v) => v.LayoutParameters != null && v.LayoutParameters.Height >= 0
            ? MeasureSpec.MakeMeasureSpec(v.LayoutParameters.Height, MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
    }

    /// <summary>A vertically scrolling list or grid of the items.</summary>
    public abstract class AbsListView : AdapterView
    {
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
        }

        private float downY, lastY;
        private bool dragging;
        private int downPosition = InvalidPosition, contentHeight;

        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public virtual IListAdapter Adapter { get => RawAdapter as IListAdapter; set => RawAdapter = value; }
        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItemPosition { get; private set; } = InvalidPosition;

        public override bool PerformItemClick(View view, int position, long id)
        {
            // This stub keeps a checked position only in Single mode; Android also tracks the
            // checked items in Multiple mode, which it reports through getCheckedItemPositions.
            if (ChoiceMode == ChoiceMode.Single) CheckedItemPosition = position;
            return base.PerformItemClick(view, position, id);
        }

        private int MaxScroll => Math.Max(0, contentHeight - Height);
        public override void ScrollTo(int x, int y) => base.ScrollTo(0, Math.Clamp(y, 0, MaxScroll));

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            Populate();
            int width = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? Screen.Width : MeasureSpec.GetSize(widthMeasureSpec);
            contentHeight = MeasureItems(width - PaddingLeft - PaddingRight);
            SetMeasuredDimension(width, ResolveSize(contentHeight + PaddingTop + PaddingBottom, heightMeasureSpec));
        }

        // a list is a grid of one column the list's width
        internal int cols = 1, colW, space, x0, vSpace;

        /// <summary>Measures the item views in rows of cols columns for the inner width; returns the content's height.</summary>
        internal virtual int MeasureItems(int width)
        {
            colW = Math.Max(0, width); x0 = PaddingLeft;
            int h = 0, rowH = 0;
            for (int i = 0; i < itemViews.Count; i++)
            {
                itemViews[i].Measure(MeasureSpec.MakeMeasureSpec(colW, MeasureSpecMode.Exactly), HeightSpec(itemViews[i]));
                rowH = Math.Max(rowH, itemViews[i].MeasuredHeight);
                if (i % cols == cols - 1 || i == itemViews.Count - 1) { h += rowH + (i == itemViews.Count - 1 ? 0 : vSpace); rowH = 0; }
            }
            return h;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            LayoutItems();
            ScrollTo(0, ScrollY);
        }

        private void LayoutItems()
        {
            int y = PaddingTop, rowH = 0;
            for (int i = 0; i < itemViews.Count; i++)
            {
                View v = itemViews[i];
                int x = x0 + i % cols * (colW + space);
                v.Layout(x, y, x + v.MeasuredWidth, y + v.MeasuredHeight);
                rowH = Math.Max(rowH, v.MeasuredHeight);
                if (i % cols == cols - 1) { y += rowH + vSpace; rowH = 0; }
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down) { downY = lastY = ev.GetY(); dragging = false; }
            else if (ev.ActionMasked == MotionEventActions.Move && Math.Abs(ev.GetY() - downY) > 8 * Resources.DisplayMetrics.Density && MaxScroll > 0) { dragging = true; lastY = ev.GetY(); }
            return dragging;
        }

        /// <summary>Drags scroll; a tap (down and up on the same item, no drag) clicks the item.</summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down: downY = lastY = e.GetY(); downPosition = PositionAt(e.GetX(), e.GetY()); break;
                case MotionEventActions.Move:
                    if (Math.Abs(e.GetY() - downY) > 8 * Resources.DisplayMetrics.Density) dragging = true;
                    if (dragging) { ScrollBy(0, (int)(lastY - e.GetY())); lastY = e.GetY(); }
                    break;
                case MotionEventActions.Up:
                    int p = PositionAt(e.GetX(), e.GetY());
                    if (!dragging && p != InvalidPosition && p == downPosition) PerformItemClick(itemViews[p], p, GetItemIdAtPosition(p));
                    dragging = false;
                    break;
                default: dragging = false; break;
            }
            return true;
        }

        private int PositionAt(float x, float y)
        {
            x += ScrollX; y += ScrollY;
            return itemViews.FindIndex(v => v.Visibility == ViewStates.Visible && x >= v.Left && x < v.Right && y >= v.Top && y < v.Bottom);
        }
    }

    /// <summary>
    /// Unlike Android's ListView, which draws a divider between rows by default, this stub draws
    /// none and puts no space between rows.
    /// </summary>
    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    /// <summary>Items in rows of NumColumns (-1: as many columns of ColumnWidth as fit), spaced by the stretch mode.</summary>
    public class GridView : AbsListView
    {
        private int numColumns = 1, columnWidth;

        /// <summary>
        /// These constructors do not read android:numColumns, columnWidth, horizontalSpacing,
        /// verticalSpacing or stretchMode from the layout XML, unlike Android's GridView; only the
        /// setters change those values.
        /// </summary>
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public GridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public int NumColumns { get => numColumns; set { numColumns = value; RequestLayout(); } }
        public void SetColumnWidth(int columnWidth) { this.columnWidth = columnWidth; RequestLayout(); }
        public int HorizontalSpacing { get; private set; }
        public void SetHorizontalSpacing(int spacing) { HorizontalSpacing = spacing; RequestLayout(); }
        public void SetVerticalSpacing(int spacing) { vSpace = spacing; RequestLayout(); }
        public StretchMode StretchMode { get; set; } = StretchMode.StretchColumnWidth;

        internal override int MeasureItems(int width)
        {
            width = Math.Max(0, width);
            int cw = columnWidth > 0 ? columnWidth : width / Math.Max(1, numColumns);
            cols = numColumns > 0 ? numColumns : Math.Max(1, (width + HorizontalSpacing) / Math.Max(1, cw + HorizontalSpacing));
            int left = Math.Max(0, width - cols * cw - (cols - 1) * HorizontalSpacing);
            int h = base.MeasureItems(cw + (StretchMode == StretchMode.StretchColumnWidth ? left / cols : 0));
            space = HorizontalSpacing + (StretchMode == StretchMode.StretchSpacing && cols > 1 ? left / (cols - 1) : StretchMode == StretchMode.StretchSpacingUniform ? left / (cols + 1) : 0);
            if (StretchMode == StretchMode.StretchSpacingUniform) x0 += left / (cols + 1);
            return h;
        }
    }

    /// <summary>Shows the selected item; SetSelection picks an item and ItemSelected follows on the main looper (also for the first item, as Android does).</summary>
    public class Spinner : AdapterView
    {
        private int selected = InvalidPosition, fired = InvalidPosition;

        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public ISpinnerAdapter Adapter { get => RawAdapter as ISpinnerAdapter; set => RawAdapter = value; }
        public int SelectedItemPosition => selected;

        internal override void OnDataChanged()
        {
            base.OnDataChanged();
            selected = Count == 0 ? InvalidPosition : Math.Clamp(selected, 0, Count - 1);
            CheckSelection();
        }

        public void SetSelection(int position)
        {
            if (position < 0 || position >= Count) return;
            selected = position;
            RequestLayout();
            CheckSelection();
        }

        private void CheckSelection() => Post(() => { if (selected != fired) { fired = selected; FireItemSelected(selected); } });

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            Populate();
            int w = 0, h = 0;
            for (int i = 0; i < itemViews.Count; i++)
            {
                itemViews[i].Measure(GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight, ViewGroup.LayoutParams.WrapContent), HeightSpec(itemViews[i]));
                w = Math.Max(w, itemViews[i].MeasuredWidth);
                if (i == selected) h = itemViews[i].MeasuredHeight;
            }
            SetMeasuredDimension(ResolveSize(w + PaddingLeft + PaddingRight, widthMeasureSpec), ResolveSize(h + PaddingTop + PaddingBottom, heightMeasureSpec));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            for (int i = 0; i < itemViews.Count; i++)
            {
                View v = itemViews[i];
                if (i == selected) v.Layout(PaddingLeft, PaddingTop, PaddingLeft + v.MeasuredWidth, PaddingTop + v.MeasuredHeight);
                else v.Layout(0, 0, 0, 0);
            }
        }
    }
}
