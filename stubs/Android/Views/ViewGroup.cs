// Stands in for Android.Views.ViewGroup with LayoutParams and MarginLayoutParams: children, drawing them, touch dispatch to the child under the point.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using AndroidStub;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android's ViewGroup, including its LayoutParams and MarginLayoutParams types. The
    /// group keeps an ordered child list and sets each child's parent. It measures and lays out
    /// children by a frame rule, draws them in list order, and sends each touch gesture to the
    /// top-most child under the pointer.
    /// </summary>
    public abstract class ViewGroup : View, IViewParent
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            /// <summary>
            /// Margins and sizes are read only from an XmlAttributeSet, and any other attribute set
            /// is not read. Android instead throws when layout_width or layout_height is missing.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                var a = attrs as XmlAttributeSet;
                Width = XmlAttributeSet.LayoutSize(a?.Android("layout_width"));
                Height = XmlAttributeSet.LayoutSize(a?.Android("layout_height"));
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
                if (!(attrs is XmlAttributeSet a)) return;
                // Here a side-specific margin wins over layout_margin, and start or end is used
                // only as a fallback for left or right. In Android, a set layout_margin overrides
                // all four sides, and start and end are resolved by layout direction. This stub
                // also ignores layout_marginHorizontal and layout_marginVertical.
                int m = a.Dimension(a.Android("layout_margin"), 0);
                SetMargins(a.Dimension(a.Android("layout_marginLeft") ?? a.Android("layout_marginStart"), m), a.Dimension(a.Android("layout_marginTop"), m),
                    a.Dimension(a.Android("layout_marginRight") ?? a.Android("layout_marginEnd"), m), a.Dimension(a.Android("layout_marginBottom"), m));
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

        private bool clipChildren = true;
        public void SetClipChildren(bool clipChildren) => this.clipChildren = clipChildren;

        // ---- children ----
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        internal View[] Children => children.ToArray();

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (!CheckLayoutParams(@params)) @params = GenerateLayoutParams(@params);
            child.LayoutParameters = @params;
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.parent = this;
            if (attached) child.DispatchAttachedToWindow();
            RequestLayout();
        }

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
            RequestLayout();
        }

        public virtual void RemoveViews(int start, int count) { for (int i = Math.Min(start + count, children.Count) - 1; i >= start; i--) RemoveViewAt(i); }
        public virtual void RemoveAllViews() { for (int i = children.Count - 1; i >= 0; i--) RemoveViewAt(i); }
        public virtual void BringChildToFront(View child) { if (children.Remove(child)) { children.Add(child); RequestLayout(); } }

        internal override void DispatchAttachedToWindow() { base.DispatchAttachedToWindow(); foreach (View c in Children) c.DispatchAttachedToWindow(); }
        internal override void DispatchDetachedFromWindow() { foreach (View c in Children) c.DispatchDetachedFromWindow(); base.DispatchDetachedFromWindow(); }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (View c in children) { View v = c.FindViewTraversal(id); if (v != null) return v; }
            return null;
        }

        // ---- layout params ----
        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) => p;
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected virtual bool CheckLayoutParams(LayoutParams p) => p != null;

        // ---- measure (a plain ViewGroup measures as a View; the layouts measure their children) ----
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            MeasureSpecMode mode = MeasureSpec.GetMode(spec);
            int size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            if (childDimension >= 0) return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            if (mode == MeasureSpecMode.Unspecified) return MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            return MeasureSpec.MakeMeasureSpec(size, childDimension == LayoutParams.MatchParent ? mode : MeasureSpecMode.AtMost);
        }

        protected virtual void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
        {
            LayoutParams lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight, lp.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom, lp.Height));
        }

        protected void MeasureChildren(int widthMeasureSpec, int heightMeasureSpec)
        {
            foreach (View c in Children) if (c.Visibility != ViewStates.Gone) MeasureChild(c, widthMeasureSpec, heightMeasureSpec);
        }

        internal static (int l, int t, int r, int b) Margins(View c) => c.LayoutParameters is MarginLayoutParams m ? (m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin) : (0, 0, 0, 0);

        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

        /// <summary>The FrameLayout rule: children within the padding and margins; the group wraps the largest; a child matching a group
        /// that was not given an exact size is measured again at the group's final size.</summary>
        internal void MeasureFrame(int widthSpec, int heightSpec)
        {
            int w = 0, h = 0;
            foreach (View c in Children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                MeasureIn(c, widthSpec, heightSpec, -1, -1);
                var (ml, mt, mr, mb) = Margins(c);
                w = Math.Max(w, c.MeasuredWidth + ml + mr);
                h = Math.Max(h, c.MeasuredHeight + mt + mb);
            }
            SetMeasuredDimension(ResolveSize(w + PaddingLeft + PaddingRight, widthSpec), ResolveSize(h + PaddingTop + PaddingBottom, heightSpec));
            if (MeasureSpec.GetMode(widthSpec) == MeasureSpecMode.Exactly && MeasureSpec.GetMode(heightSpec) == MeasureSpecMode.Exactly) return;
            foreach (View c in Children)
            {
                var lp = c.LayoutParameters;
                if (c.Visibility != ViewStates.Gone && lp != null && (lp.Width == LayoutParams.MatchParent || lp.Height == LayoutParams.MatchParent))
                    MeasureIn(c, widthSpec, heightSpec, MeasuredWidth, MeasuredHeight);
            }
        }

        private void MeasureIn(View c, int widthSpec, int heightSpec, int exactW, int exactH)
        {
            var lp = c.LayoutParameters ?? GenerateDefaultLayoutParams();
            var (ml, mt, mr, mb) = Margins(c);
            int Spec(int spec, int exact, int pad, int wanted) => exact >= 0 && wanted == LayoutParams.MatchParent
                ? MeasureSpec.MakeMeasureSpec(Math.Max(0, exact - pad), MeasureSpecMode.Exactly) : GetChildMeasureSpec(spec, pad, wanted);
            c.Measure(Spec(widthSpec, exactW, PaddingLeft + PaddingRight + ml + mr, lp.Width), Spec(heightSpec, exactH, PaddingTop + PaddingBottom + mt + mb, lp.Height));
        }

        /// <summary>Lays each child at its gravity within the padding and margins.</summary>
        internal void LayoutFrame(int width, int height, Func<View, GravityFlags> gravity)
        {
            foreach (View c in Children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var (ml, mt, mr, mb) = Margins(c);
                GravityFlags g = gravity(c);
                int x = Place(g, false, PaddingLeft, width - PaddingRight, c.MeasuredWidth, ml, mr);
                int y = Place(g, true, PaddingTop, height - PaddingBottom, c.MeasuredHeight, mt, mb);
                c.Layout(x, y, x + c.MeasuredWidth, y + c.MeasuredHeight);
            }
        }

        /// <summary>Start of a child of the given size between start and end, by the vertical or horizontal part of the gravity, and margins.</summary>
        internal static int Place(GravityFlags g, bool vertical, int start, int end, int size, int m1, int m2)
        {
            GravityFlags far = vertical ? GravityFlags.Bottom : GravityFlags.Right, near = vertical ? GravityFlags.Top : GravityFlags.Left;
            GravityFlags center = vertical ? GravityFlags.CenterVertical : GravityFlags.CenterHorizontal, fill = vertical ? GravityFlags.FillVertical : GravityFlags.FillHorizontal;
            if ((g & fill) != fill && (g & far) == far) return end - size - m2;
            if ((g & fill) != fill && (g & center) != 0 && (g & near) != near) return start + (end - start - size) / 2 + m1 - m2;
            return start + m1;
        }

        // ---- drawing ----
        protected override void DispatchDraw(Canvas canvas)
        {
            foreach (View c in Children)
            {
                if (c.Visibility != ViewStates.Visible || c.Alpha <= 0f) continue;
                int save = canvas.Save();
                // With clipping on, each child is clipped to the group's own scrolled bounds.
                // Android instead limits each child to its own bounds.
                if (clipChildren) canvas.ClipRect(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);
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

        /// <summary>On Down, the top-most visible child under the point that takes the event gets the whole gesture (in its own
        /// coordinates); the group handles the gesture itself when no child takes it, or from the moment it intercepts.</summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            MotionEventActions action = ev.ActionMasked;
            if (action == MotionEventActions.Down) { touchTarget = null; disallowIntercept = false; }
            bool intercepted = (action == MotionEventActions.Down || touchTarget != null) && !disallowIntercept && OnInterceptTouchEvent(ev);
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
                // Only one child per gesture is chosen, and only on Down, so later pointers go to
                // that same child. Android can split multi-touch events and send pointer downs to
                // other children.
                for (int i = children.Count - 1; i >= 0 && touchTarget == null; i--)
                {
                    View c = children[i];
                    float x = ev.GetX() + ScrollX, y = ev.GetY() + ScrollY;
                    c.MapFromParent(ref x, ref y);
                    if (c.Visibility == ViewStates.Visible && x >= 0 && y >= 0 && x < c.Width && y < c.Height && DispatchToChild(c, ev)) { touchTarget = c; handled = true; }
                }
            }
            else if (!intercepted && touchTarget != null) handled = DispatchToChild(touchTarget, ev);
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
