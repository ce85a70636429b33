// Stands in for Android.Widget ScrollView and HorizontalScrollView: one child measured without a limit in the scroll direction, scrolled by dragging or ScrollTo.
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
        private float lastX, lastY, downX, downY;
        private bool dragging;

        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool FillViewport { get; set; }
        public bool SmoothScrollingEnabled { get; set; } = true;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // the child gets no limit in the scroll direction
            int w = widthMeasureSpec, h = heightMeasureSpec;
            if (Horizontal) w = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified); else h = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            int width = MeasureSpec.GetSize(widthMeasureSpec), height = MeasureSpec.GetSize(heightMeasureSpec);
            int cw = 0, ch = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                View c = GetChildAt(i);
                if (c.Visibility == ViewStates.Gone) continue;
                var lp = c.LayoutParameters ?? GenerateDefaultLayoutParams();
                var m = lp as MarginLayoutParams;
                int mh = (m?.LeftMargin ?? 0) + (m?.RightMargin ?? 0), mv = (m?.TopMargin ?? 0) + (m?.BottomMargin ?? 0);
                int cws = Horizontal ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight + mh, lp.Width);
                int chs = Horizontal ? GetChildMeasureSpec(heightMeasureSpec, PaddingTop + PaddingBottom + mv, lp.Height) : MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
                if (lp.Width >= 0 && Horizontal) cws = MeasureSpec.MakeMeasureSpec(lp.Width, MeasureSpecMode.Exactly);
                if (lp.Height >= 0 && !Horizontal) chs = MeasureSpec.MakeMeasureSpec(lp.Height, MeasureSpecMode.Exactly);
                c.Measure(cws, chs);
                if (FillViewport)
                {
                    if (Horizontal && c.MeasuredWidth < width - PaddingLeft - PaddingRight - mh && MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Exactly)
                        c.Measure(MeasureSpec.MakeMeasureSpec(width - PaddingLeft - PaddingRight - mh, MeasureSpecMode.Exactly), chs);
                    if (!Horizontal && c.MeasuredHeight < height - PaddingTop - PaddingBottom - mv && MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Exactly)
                        c.Measure(cws, MeasureSpec.MakeMeasureSpec(height - PaddingTop - PaddingBottom - mv, MeasureSpecMode.Exactly));
                }
                cw = Math.Max(cw, c.MeasuredWidth + mh);
                ch = Math.Max(ch, c.MeasuredHeight + mv);
            }
            SetMeasuredDimension(ResolveSize(Math.Max(cw + PaddingLeft + PaddingRight, SuggestedMinimumWidth), widthMeasureSpec),
                ResolveSize(Math.Max(ch + PaddingTop + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec));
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
                View c = ChildCount > 0 ? GetChildAt(0) : null;
                if (c == null) return 0;
                return Horizontal ? Math.Max(0, c.Width - (Width - PaddingLeft - PaddingRight)) : Math.Max(0, c.Height - (Height - PaddingTop - PaddingBottom));
            }
        }

        public override void ScrollTo(int x, int y)
        {
            if (Horizontal) x = Math.Clamp(x, 0, MaxScroll); else y = Math.Clamp(y, 0, MaxScroll);
            if (Horizontal) y = 0; else x = 0;
            base.ScrollTo(x, y);
        }

        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        public bool FullScroll(FocusSearchDirection direction)
        {
            bool end = direction == FocusSearchDirection.Down || direction == FocusSearchDirection.Right;
            if (Horizontal) ScrollTo(end ? MaxScroll : 0, 0); else ScrollTo(0, end ? MaxScroll : 0);
            return true;
        }

        private float Slop => 8 * Resources.DisplayMetrics.Density;

        /// <summary>A drag longer than the touch slop in the scroll direction is taken from the children.</summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    downX = lastX = ev.GetX(); downY = lastY = ev.GetY(); dragging = false;
                    return false;
                case MotionEventActions.Move:
                    float d = Horizontal ? Math.Abs(ev.GetX() - downX) : Math.Abs(ev.GetY() - downY);
                    if (d > Slop && MaxScroll > 0) { dragging = true; lastX = ev.GetX(); lastY = ev.GetY(); return true; }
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
                    downX = lastX = e.GetX(); downY = lastY = e.GetY();
                    return true;
                case MotionEventActions.Move:
                    int dx = (int)(lastX - e.GetX()), dy = (int)(lastY - e.GetY());
                    if (Horizontal && dx != 0) { ScrollBy(dx, 0); lastX = e.GetX(); }
                    else if (!Horizontal && dy != 0) { ScrollBy(0, dy); lastY = e.GetY(); }
                    return true;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    dragging = false;
                    return true;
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
        public HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Android.Views
{
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }
}
