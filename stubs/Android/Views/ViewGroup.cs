// Stands in for Android.Views.ViewGroup with LayoutParams and MarginLayoutParams: children, plain measure/layout, drawing children, touch dispatch to the child under the point.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                var a = attrs as AndroidStub.XmlAttributeSet;
                Width = a?.LayoutSize(a.Android("layout_width")) ?? WrapContent;
                Height = a?.LayoutSize(a.Android("layout_height")) ?? WrapContent;
            }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m) SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
            }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var a = attrs as AndroidStub.XmlAttributeSet;
                if (a == null) return;
                int m = a.Dimension(a.Android("layout_margin"), 0);
                LeftMargin = a.Dimension(a.Android("layout_marginLeft") ?? a.Android("layout_marginStart") ?? a.Android("layout_marginHorizontal"), m);
                RightMargin = a.Dimension(a.Android("layout_marginRight") ?? a.Android("layout_marginEnd") ?? a.Android("layout_marginHorizontal"), m);
                TopMargin = a.Dimension(a.Android("layout_marginTop") ?? a.Android("layout_marginVertical"), m);
                BottomMargin = a.Dimension(a.Android("layout_marginBottom") ?? a.Android("layout_marginVertical"), m);
            }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }

        private readonly List<View> children = new List<View>();
        private View touchTarget;
        private bool disallowIntercept;

        protected ViewGroup(Context context) : base(context) { SetWillNotDraw(true); }
        protected ViewGroup(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { SetWillNotDraw(true); }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { SetWillNotDraw(true); }

        public bool ClipChildren { get; private set; } = true;
        public void SetClipChildren(bool clipChildren) { ClipChildren = clipChildren; }
        public bool ClipToPadding { get; set; } = true;
        public virtual bool MotionEventSplittingEnabled { get; set; }

        // ---- children ----
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, int width, int height)
        {
            LayoutParams p = GenerateDefaultLayoutParams();
            p.Width = width; p.Height = height;
            AddView(child, -1, p);
        }
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            if (child.parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (!CheckLayoutParams(@params)) @params = GenerateLayoutParams(@params);
            child.LayoutParameters = @params;
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.parent = this;
            if (attached) child.DispatchAttachedToWindow();
            OnViewAdded(child);
            RequestLayout();
            Invalidate();
        }

        protected virtual void OnViewAdded(View child) { }
        protected virtual void OnViewRemoved(View child) { }

        public virtual void RemoveView(View view)
        {
            int i = children.IndexOf(view);
            if (i >= 0) RemoveViewAt(i);
        }

        public virtual void RemoveViewAt(int index)
        {
            View child = children[index];
            if (child == touchTarget) touchTarget = null;
            children.RemoveAt(index);
            if (attached) child.DispatchDetachedFromWindow();
            child.parent = null;
            OnViewRemoved(child);
            RequestLayout();
            Invalidate();
        }

        public virtual void RemoveViews(int start, int count)
        {
            for (int i = start + count - 1; i >= start; i--) if (i < children.Count) RemoveViewAt(i);
        }

        public virtual void RemoveAllViews()
        {
            for (int i = children.Count - 1; i >= 0; i--) RemoveViewAt(i);
        }

        public virtual void RemoveAllViewsInLayout() => RemoveAllViews();

        public virtual void BringChildToFront(View child)
        {
            if (children.Remove(child)) { children.Add(child); RequestLayout(); Invalidate(); }
        }

        internal override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (View c in children.ToArray()) c.DispatchAttachedToWindow();
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (View c in children.ToArray()) c.DispatchDetachedFromWindow();
            base.DispatchDetachedFromWindow();
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (View c in children)
            {
                View v = c.FindViewTraversal(id);
                if (v != null) return v;
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            View v = base.FindViewWithTagTraversal(tag);
            for (int i = 0; v == null && i < children.Count; i++) v = children[i].FindViewWithTagTraversal(tag);
            return v;
        }

        // ---- layout params ----
        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) => p;
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected virtual bool CheckLayoutParams(LayoutParams p) => p != null;

        // ---- measure ----
        /// <summary>The child's measure spec for a parent spec, the padding used and the child's wanted size.</summary>
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            MeasureSpecMode specMode = MeasureSpec.GetMode(spec);
            int size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            if (childDimension >= 0) return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            if (childDimension == LayoutParams.MatchParent)
            {
                return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified)
                    : MeasureSpec.MakeMeasureSpec(size, specMode);
            }
            return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified)
                : MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
        }

        protected virtual void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
        {
            LayoutParams lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight, lp.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom, lp.Height));
        }

        protected virtual void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
        {
            LayoutParams lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            var m = lp as MarginLayoutParams;
            int mh = m == null ? 0 : m.LeftMargin + m.RightMargin, mv = m == null ? 0 : m.TopMargin + m.BottomMargin;
            child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + mh + widthUsed, lp.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + mv + heightUsed, lp.Height));
        }

        protected void MeasureChildren(int widthMeasureSpec, int heightMeasureSpec)
        {
            foreach (View c in children.ToArray())
            {
                if (c.Visibility != ViewStates.Gone) MeasureChild(c, widthMeasureSpec, heightMeasureSpec);
            }
        }

        /// <summary>The FrameLayout rule: children measured, the group sized to the largest child plus padding within the spec.</summary>
        internal void MeasureFramed(int widthMeasureSpec, int heightMeasureSpec)
        {
            int w = 0, h = 0;
            foreach (View c in children.ToArray())
            {
                if (c.Visibility == ViewStates.Gone) continue;
                MeasureChildWithMargins(c, widthMeasureSpec, 0, heightMeasureSpec, 0);
                var m = c.LayoutParameters as MarginLayoutParams;
                w = Math.Max(w, c.MeasuredWidth + (m == null ? 0 : m.LeftMargin + m.RightMargin));
                h = Math.Max(h, c.MeasuredHeight + (m == null ? 0 : m.TopMargin + m.BottomMargin));
            }
            w = Math.Max(w + PaddingLeft + PaddingRight, SuggestedMinimumWidth);
            h = Math.Max(h + PaddingTop + PaddingBottom, SuggestedMinimumHeight);
            SetMeasuredDimension(ResolveSize(w, widthMeasureSpec), ResolveSize(h, heightMeasureSpec));
        }

        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

        /// <summary>Lays each visible child at its margins and gravity inside the padding (the FrameLayout rule).</summary>
        internal void LayoutChildrenFramed(int l, int t, int r, int b)
        {
            int pl = PaddingLeft, pt = PaddingTop, pr = r - l - PaddingRight, pb = b - t - PaddingBottom;
            foreach (View c in children.ToArray())
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var m = c.LayoutParameters as MarginLayoutParams;
                int w = c.MeasuredWidth, h = c.MeasuredHeight;
                GravityFlags g = (c.LayoutParameters as Android.Widget.FrameLayout.LayoutParams)?.Gravity ?? GravityFlags.NoGravity;
                int x = pl + (m?.LeftMargin ?? 0), y = pt + (m?.TopMargin ?? 0);
                if ((g & GravityFlags.Right) == GravityFlags.Right && (g & GravityFlags.FillHorizontal) != GravityFlags.FillHorizontal) x = pr - w - (m?.RightMargin ?? 0);
                else if ((g & GravityFlags.CenterHorizontal) != 0 && (g & GravityFlags.Left) != GravityFlags.Left) x = pl + (pr - pl - w) / 2 + (m?.LeftMargin ?? 0) - (m?.RightMargin ?? 0);
                if ((g & GravityFlags.Bottom) == GravityFlags.Bottom && (g & GravityFlags.FillVertical) != GravityFlags.FillVertical) y = pb - h - (m?.BottomMargin ?? 0);
                else if ((g & GravityFlags.CenterVertical) != 0 && (g & GravityFlags.Top) != GravityFlags.Top) y = pt + (pb - pt - h) / 2 + (m?.TopMargin ?? 0) - (m?.BottomMargin ?? 0);
                c.Layout(x, y, x + w, y + h);
            }
        }

        // ---- drawing ----
        protected override void DispatchDraw(Canvas canvas)
        {
            foreach (View c in children.ToArray())
            {
                if (c.Visibility != ViewStates.Visible || c.Alpha <= 0f) continue;
                int save = canvas.Save();
                if (ClipChildren) canvas.ClipRect(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);
                canvas.Translate(c.Left + c.TranslationX, c.Top + c.TranslationY);
                if (c.ScaleX != 1 || c.ScaleY != 1 || c.Rotation != 0)
                {
                    canvas.Translate(c.PivotX, c.PivotY);
                    canvas.Rotate(c.Rotation);
                    canvas.Scale(c.ScaleX, c.ScaleY);
                    canvas.Translate(-c.PivotX, -c.PivotY);
                }
                canvas.Translate(-c.ScrollX, -c.ScrollY);
                if (c.Alpha < 1f) canvas.SaveLayer(new RectF(c.ScrollX, c.ScrollY, c.ScrollX + c.Width, c.ScrollY + c.Height), new Paint { Alpha = (int)(c.Alpha * 255) });
                c.Draw(canvas);
                canvas.RestoreToCount(save);
            }
        }

        // ---- touch ----
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            this.disallowIntercept = disallowIntercept;
            parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        /// <summary>Finds the top-most visible child under the point on Down and sends it the gesture (in its own
        /// coordinates); the group itself handles the gesture when no child takes it or when it intercepts.</summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            MotionEventActions action = ev.ActionMasked;
            if (action == MotionEventActions.Down) { touchTarget = null; disallowIntercept = false; }

            bool intercepted = false;
            if (action == MotionEventActions.Down || touchTarget != null)
            {
                intercepted = !disallowIntercept && OnInterceptTouchEvent(ev);
            }

            bool handled = false;
            if (intercepted && touchTarget != null)
            {
                MotionEvent cancel = MotionEvent.Obtain(ev);
                cancel.Action = MotionEventActions.Cancel;
                DispatchToChild(touchTarget, cancel);
                touchTarget = null;
                return true;
            }
            if (!intercepted && action == MotionEventActions.Down)
            {
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    View c = children[i];
                    if (c.Visibility != ViewStates.Visible) continue;
                    float x = ev.GetX() + ScrollX, y = ev.GetY() + ScrollY;
                    c.MapFromParent(ref x, ref y);
                    if (x < 0 || y < 0 || x >= c.Width || y >= c.Height) continue;
                    if (DispatchToChild(c, ev)) { touchTarget = c; handled = true; break; }
                }
            }
            else if (!intercepted && touchTarget != null)
            {
                handled = DispatchToChild(touchTarget, ev);
            }

            if (touchTarget == null && !handled) handled = base.DispatchTouchEvent(ev);
            if (action == MotionEventActions.Up || action == MotionEventActions.Cancel) { touchTarget = null; disallowIntercept = false; }
            return handled;
        }

        private bool DispatchToChild(View child, MotionEvent ev)
        {
            MotionEvent local = MotionEvent.Obtain(ev);
            local.Transform((ref float x, ref float y) => { x += ScrollX; y += ScrollY; child.MapFromParent(ref x, ref y); });
            return child.DispatchTouchEvent(local);
        }

    }
}
