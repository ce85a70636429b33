// Stands in for Android.Widget adapters and adapter views: BaseAdapter, ArrayAdapter, AdapterView, AbsListView, ListView, GridView, Spinner
// (every item's view is made from the adapter and laid out; item clicks come from taps or PerformItemClick).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidStub;

namespace Android.Widget
{
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2, MultipleModal = 3 }
    public enum StretchMode { NoStretch = 0, StretchSpacing = 1, StretchColumnWidth = 2, StretchSpacingUniform = 3 }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        bool HasStableIds { get; }
        bool IsEmpty { get; }
    }

    public interface IListAdapter : IAdapter { bool AreAllItemsEnabled(); bool IsEnabled(int position); }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
        public virtual void NotifyDataSetInvalidated() => Changed?.Invoke();
    }

    public class ArrayAdapter : BaseAdapter
    {
        private readonly List<object> items = new List<object>();
        private readonly int resource, textViewResourceId;
        private int dropDownResource;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, 0) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId)
        {
            Context = context; this.resource = resource; this.textViewResourceId = textViewResourceId; dropDownResource = resource;
        }
        public ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public bool NotifyOnChange { get; set; } = true;
        internal List<object> Items => items;

        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object;
        public override long GetItemId(int position) => position;
        public void SetDropDownViewResource(int resource) => dropDownResource = resource;
        internal void Changing() { if (NotifyOnChange) NotifyDataSetChanged(); }

        public override View GetView(int position, View convertView, ViewGroup parent) => ViewFor(position, convertView, parent, resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => ViewFor(position, convertView, parent, dropDownResource);

        private View ViewFor(int position, View convertView, ViewGroup parent, int res)
        {
            View v = convertView ?? (res != 0 ? LayoutInflater.From(Context).Inflate(res, parent, false) : new TextView(Context));
            TextView t = textViewResourceId != 0 ? v.FindViewById<TextView>(textViewResourceId) : v as TextView;
            if (t == null) throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            t.Text = items[position]?.ToString() ?? "";
            return v;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId) { AddRange(objects); }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId) { AddRange(objects); }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId) { AddRange(objects); }
        public ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private void AddRange(IEnumerable<T> objects) { if (objects != null) foreach (T o in objects) Items.Add(o); }

        public new T GetItem(int position) => (T)Items[position];
        public int GetPosition(T item) => Items.IndexOf(item);
        public void Add(T item) { Items.Add(item); Changing(); }
        public void AddAll(ICollection<T> collection) { AddRange(collection); Changing(); }
        public void AddAll(params T[] items) { AddRange(items); Changing(); }
        public void Insert(T item, int index) { Items.Insert(index, item); Changing(); }
        public void Remove(T item) { Items.Remove(item); Changing(); }
        public void Clear() { Items.Clear(); Changing(); }
        public void Sort(IComparer<T> comparer) { var l = new List<T>(); foreach (object o in Items) l.Add((T)o); l.Sort(comparer); Items.Clear(); AddRange(l); Changing(); }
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
            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }

        public const int InvalidPosition = -1;

        private IAdapter adapter;
        internal bool dataChanged;
        internal readonly List<View> itemViews = new List<View>();

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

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

        internal virtual void OnDataChanged() { dataChanged = true; RequestLayout(); Invalidate(); }

        public int Count => adapter?.Count ?? 0;
        public int FirstVisiblePosition => 0;
        public int LastVisiblePosition => Count - 1;
        public Java.Lang.Object GetItemAtPosition(int position) => adapter == null || position < 0 || position >= adapter.Count ? null : adapter.GetItem(position);
        public long GetItemIdAtPosition(int position) => adapter == null || position < 0 || position >= adapter.Count ? long.MinValue : adapter.GetItemId(position);
        public int GetPositionForView(View view)
        {
            for (View v = view; v != null; v = v.Parent as View) { int i = itemViews.IndexOf(v); if (i >= 0) return i; }
            return InvalidPosition;
        }

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        internal void FireItemSelected(int position)
        {
            if (position < 0 || position >= Count) { NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this)); return; }
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, position < itemViews.Count ? itemViews[position] : null, position, adapter.GetItemId(position)));
        }

        /// <summary>Makes a child view for every item of the adapter (when the data changed).</summary>
        internal void Populate(bool dropDown)
        {
            if (!dataChanged) return;
            dataChanged = false;
            var old = new List<View>(itemViews);
            RemoveAllViews();
            itemViews.Clear();
            for (int i = 0; i < Count; i++)
            {
                View convert = i < old.Count ? old[i] : null;
                View v = dropDown && adapter is ISpinnerAdapter s ? s.GetDropDownView(i, convert, this) : adapter.GetView(i, convert, this);
                if (v == null) continue;
                if (v.Parent is ViewGroup p) p.RemoveView(v);
                itemViews.Add(v);
                AddView(v, v.LayoutParameters ?? new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            }
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is AbsListView.LayoutParams ? p : new AbsListView.LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new AbsListView.LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is AbsListView.LayoutParams;
    }

    /// <summary>A scrolling list or grid of the adapter's items; a tap on an item raises ItemClick.</summary>
    public abstract class AbsListView : AdapterView
    {
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, int viewType) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
        }

        private float downX, downY, lastY;
        private bool dragging;
        private int downPosition = InvalidPosition;
        private readonly HashSet<int> checkedItems = new HashSet<int>();

        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual IListAdapter Adapter { get => RawAdapter as IListAdapter; set => RawAdapter = value; }
        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItemPosition { get { foreach (int i in checkedItems) return i; return InvalidPosition; } }
        public void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.Single && value) checkedItems.Clear();
            if (value) checkedItems.Add(position); else checkedItems.Remove(position);
        }
        public bool IsItemChecked(int position) => checkedItems.Contains(position);
        public void SetSelection(int position) => SmoothScrollToPosition(position);
        public void SmoothScrollToPosition(int position)
        {
            if (position >= 0 && position < itemViews.Count) ScrollTo(0, Math.Min(itemViews[position].Top, MaxScroll));
        }

        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
            else if (ChoiceMode == ChoiceMode.Multiple) SetItemChecked(position, !IsItemChecked(position));
            return base.PerformItemClick(view, position, id);
        }

        internal int ContentHeight { get; set; }
        private int MaxScroll => Math.Max(0, ContentHeight - Height);

        public override void ScrollTo(int x, int y) => base.ScrollTo(0, Math.Clamp(y, 0, MaxScroll));

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            Populate(false);
            int width = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? Screen.Width : MeasureSpec.GetSize(widthMeasureSpec);
            MeasureItems(width);
            int h = ContentHeight + PaddingTop + PaddingBottom;
            SetMeasuredDimension(width, ResolveSize(Math.Max(h, SuggestedMinimumHeight), heightMeasureSpec));
        }

        internal abstract void MeasureItems(int width);

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            LayoutItems(r - l);
            ScrollTo(0, ScrollY);
        }

        internal abstract void LayoutItems(int width);

        private float Slop => 8 * Resources.DisplayMetrics.Density;

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    downX = ev.GetX(); downY = lastY = ev.GetY(); dragging = false;
                    downPosition = PositionAt(ev.GetX(), ev.GetY());
                    return false;
                case MotionEventActions.Move:
                    if (Math.Abs(ev.GetY() - downY) > Slop && MaxScroll > 0) { dragging = true; lastY = ev.GetY(); return true; }
                    return false;
                default:
                    return dragging;
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    downX = e.GetX(); downY = lastY = e.GetY();
                    return true;
                case MotionEventActions.Move:
                    if (!dragging && Math.Abs(e.GetY() - downY) > Slop) dragging = true;
                    if (dragging) { ScrollBy(0, (int)(lastY - e.GetY())); lastY = e.GetY(); }
                    return true;
                case MotionEventActions.Up:
                    if (!dragging)
                    {
                        int p = PositionAt(e.GetX(), e.GetY());
                        if (p != InvalidPosition && p == downPosition) PerformItemClick(itemViews[p], p, GetItemIdAtPosition(p));
                    }
                    dragging = false; downPosition = InvalidPosition;
                    return true;
                case MotionEventActions.Cancel:
                    dragging = false; downPosition = InvalidPosition;
                    return true;
            }
            return true;
        }

        /// <summary>The item under a point of the list's own space (scroll included), or -1.</summary>
        internal int PositionAt(float x, float y)
        {
            x += ScrollX; y += ScrollY;
            for (int i = 0; i < itemViews.Count; i++)
            {
                View v = itemViews[i];
                if (v.Visibility == ViewStates.Visible && x >= v.Left && x < v.Right && y >= v.Top && y < v.Bottom) return i;
            }
            return InvalidPosition;
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int DividerHeight { get; set; }

        internal override void MeasureItems(int width)
        {
            int h = 0;
            int ws = MeasureSpec.MakeMeasureSpec(Math.Max(0, width - PaddingLeft - PaddingRight), MeasureSpecMode.Exactly);
            foreach (View v in itemViews)
            {
                if (v.Visibility == ViewStates.Gone) continue;
                var lp = v.LayoutParameters;
                int hs = lp != null && lp.Height >= 0 ? MeasureSpec.MakeMeasureSpec(lp.Height, MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
                v.Measure(ws, hs);
                h += v.MeasuredHeight + DividerHeight;
            }
            ContentHeight = h;
        }

        internal override void LayoutItems(int width)
        {
            int y = PaddingTop;
            foreach (View v in itemViews)
            {
                if (v.Visibility == ViewStates.Gone) continue;
                v.Layout(PaddingLeft, y, PaddingLeft + v.MeasuredWidth, y + v.MeasuredHeight);
                y += v.MeasuredHeight + DividerHeight;
            }
        }
    }

    public class GridView : AbsListView
    {
        public const int AutoFit = -1;

        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public GridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private int columns = 1, columnWidth;
        public int NumColumns { get => columns; set { columns = value; RequestLayout(); } }
        public int ColumnWidth => columnWidth;
        public void SetColumnWidth(int columnWidth) { this.columnWidth = columnWidth; RequestLayout(); }
        public int HorizontalSpacing { get; private set; }
        public int VerticalSpacing { get; private set; }
        public void SetHorizontalSpacing(int spacing) { HorizontalSpacing = spacing; RequestLayout(); }
        public void SetVerticalSpacing(int spacing) { VerticalSpacing = spacing; RequestLayout(); }
        public StretchMode StretchMode { get; set; } = StretchMode.StretchColumnWidth;

        private int cols, colW, hSpace;

        internal override void MeasureItems(int width)
        {
            int inner = Math.Max(0, width - PaddingLeft - PaddingRight);
            int cw = columnWidth > 0 ? columnWidth : (columns > 0 ? inner / columns : inner);
            cols = columns > 0 ? columns : Math.Max(1, (inner + HorizontalSpacing) / Math.Max(1, cw + HorizontalSpacing));
            colW = cw; hSpace = HorizontalSpacing;
            int left = inner - cols * cw - (cols - 1) * HorizontalSpacing;
            if (left > 0)
            {
                switch (StretchMode)
                {
                    case StretchMode.StretchColumnWidth: colW += left / cols; break;
                    case StretchMode.StretchSpacing: if (cols > 1) hSpace += left / (cols - 1); break;
                    case StretchMode.StretchSpacingUniform: hSpace += left / (cols + 1); break;
                }
            }
            int h = 0, rowH = 0;
            for (int i = 0; i < itemViews.Count; i++)
            {
                View v = itemViews[i];
                var lp = v.LayoutParameters;
                int hs = lp != null && lp.Height >= 0 ? MeasureSpec.MakeMeasureSpec(lp.Height, MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
                v.Measure(MeasureSpec.MakeMeasureSpec(colW, MeasureSpecMode.Exactly), hs);
                rowH = Math.Max(rowH, v.MeasuredHeight);
                if (i % cols == cols - 1 || i == itemViews.Count - 1) { h += rowH + VerticalSpacing; rowH = 0; }
            }
            ContentHeight = Math.Max(0, h - VerticalSpacing);
        }

        internal override void LayoutItems(int width)
        {
            int y = PaddingTop, rowH = 0;
            int x0 = PaddingLeft + (StretchMode == StretchMode.StretchSpacingUniform ? hSpace - HorizontalSpacing : 0);
            for (int i = 0; i < itemViews.Count; i++)
            {
                View v = itemViews[i];
                int col = i % cols;
                int x = x0 + col * (colW + hSpace);
                v.Layout(x, y, x + v.MeasuredWidth, y + v.MeasuredHeight);
                rowH = Math.Max(rowH, v.MeasuredHeight);
                if (col == cols - 1) { y += rowH + VerticalSpacing; rowH = 0; }
            }
        }
    }

    /// <summary>A drop-down list: shows the selected item's view; SetSelection picks an item and ItemSelected follows on the main looper.</summary>
    public class Spinner : AdapterView
    {
        private int selected = InvalidPosition, fired = InvalidPosition;

        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ISpinnerAdapter Adapter { get => RawAdapter as ISpinnerAdapter; set => RawAdapter = value; }
        public int SelectedItemPosition => selected;
        public long SelectedItemId => GetItemIdAtPosition(selected);
        public Java.Lang.Object SelectedItem => GetItemAtPosition(selected);
        public View SelectedView => selected >= 0 && selected < itemViews.Count ? itemViews[selected] : null;

        internal override void OnDataChanged()
        {
            base.OnDataChanged();
            if (selected >= Count) selected = Count - 1;
            if (selected < 0 && Count > 0) selected = 0;
            CheckSelection();
        }

        public void SetSelection(int position) => SetSelection(position, false);
        public void SetSelection(int position, bool animate)
        {
            if (position < 0 || position >= Count) return;
            selected = position;
            RequestLayout(); Invalidate();
            CheckSelection();
        }

        private void CheckSelection()
        {
            Post(() =>
            {
                if (selected != fired) { fired = selected; FireItemSelected(selected); }
            });
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            Populate(false);
            int w = 0, h = 0;
            foreach (View v in itemViews)
            {
                v.Measure(GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight, ViewGroup.LayoutParams.WrapContent), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                w = Math.Max(w, v.MeasuredWidth);
                if (v == SelectedView) h = v.MeasuredHeight;
            }
            SetMeasuredDimension(ResolveSize(w + PaddingLeft + PaddingRight, widthMeasureSpec), ResolveSize(Math.Max(h + PaddingTop + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec));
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

        /// <summary>A tap opens the list: the stand-in prints the choices (the host picks one with SetSelection).</summary>
        public override bool PerformClick()
        {
            base.PerformClick();
            var sb = new System.Text.StringBuilder("spinner choices:");
            for (int i = 0; i < Count; i++) sb.Append("\n  ").Append(i).Append(": ").Append((itemViews.Count > i ? (itemViews[i] as TextView)?.Text : null) ?? GetItemAtPosition(i)?.ToString());
            Host.Print(sb.ToString());
            return true;
        }
    }
}
