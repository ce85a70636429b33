// Stands in for Android.Widget HorizontalScrollView (and ScrollView): one child measured without a limit in the scroll direction, scrolled by dragging.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ScrollView : FrameLayout
    {
        internal virtual bool Horizontal => false;
        private float last, down;
        private bool dragging;

        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int free = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            base.OnMeasure(Horizontal ? free : widthMeasureSpec, Horizontal ? heightMeasureSpec : free);
            SetMeasuredDimension(ResolveSize(MeasuredWidth, widthMeasureSpec), ResolveSize(MeasuredHeight, heightMeasureSpec));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            ScrollTo(ScrollX, ScrollY); // keep within the new range
        }

        private int MaxScroll
        {
            get
            {
                View c = GetChildAt(0);
                if (c == null) return 0;
                return Math.Max(0, Horizontal ? c.Width - (Width - PaddingLeft - PaddingRight) : c.Height - (Height - PaddingTop - PaddingBottom));
            }
        }

        public override void ScrollTo(int x, int y) => base.ScrollTo(Horizontal ? Math.Clamp(x, 0, MaxScroll) : 0, Horizontal ? 0 : Math.Clamp(y, 0, MaxScroll));

        private float Pos(MotionEvent e) => Horizontal ? e.GetX() : e.GetY();

        /// <summary>A drag longer than the touch slop (8 dp) in the scroll direction is taken from the children.</summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down: down = last = Pos(ev); dragging = false; return false;
                case MotionEventActions.Move:
                    // Android reads the touch slop from ViewConfiguration rather than using a
                    // fixed 8 dp.
                    if (Math.Abs(Pos(ev) - down) > 8 * Resources.DisplayMetrics.Density && MaxScroll > 0) { dragging = true; last = Pos(ev); }
                    return dragging;
                default: return dragging;
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down: down = last = Pos(e); break;
                case MotionEventActions.Move:
                    int d = (int)(last - Pos(e));
                    if (d != 0) { if (Horizontal) ScrollBy(d, 0); else ScrollBy(0, d); last = Pos(e); }
                    break;
                // Lifting the finger only ends the drag; unlike Android's ScrollView, no fling
                // carries the scroll on afterwards.
                default: dragging = false; break;
            }
            return true;
        }
    }

    public class HorizontalScrollView : ScrollView
    {
        internal override bool Horizontal => true;
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }
}
