// Stands in for Android.Widget FrameLayout, LinearLayout, RelativeLayout (with their LayoutParams), and Orientation: plain measure and layout rules.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidStub;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    /// <summary>Children overlaid at their gravity (top-left by default); the frame wraps the largest child.</summary>
    public class FrameLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { if (source is LayoutParams f) Gravity = f.Gravity; }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { Gravity = XmlAttributeSet.ParseGravity((attrs as XmlAttributeSet)?.Android("layout_gravity")); }
            public GravityFlags Gravity { get; set; }
        }

        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams ? p : new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => MeasureFrame(widthMeasureSpec, heightMeasureSpec);
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutFrame(r - l, b - t, c => (c.LayoutParameters as LayoutParams)?.Gravity ?? GravityFlags.NoGravity);
    }

    /// <summary>Children one after another, vertically or horizontally; weights share the space left.</summary>
    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { if (source is LayoutParams l) { Weight = l.Weight; Gravity = l.Gravity; } }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                if (!(attrs is XmlAttributeSet a)) return;
                Weight = a.ParseFloat(a.Android("layout_weight"), 0f);
                Gravity = XmlAttributeSet.ParseGravity(a.Android("layout_gravity"));
            }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }

        private Orientation orientation = Orientation.Horizontal;

        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (!(attrs is XmlAttributeSet a)) return;
            orientation = a.Android("orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            Gravity = XmlAttributeSet.ParseGravity(a.Android("gravity"));
        }

        public Orientation Orientation { get => orientation; set { orientation = value; RequestLayout(); } }
        public GravityFlags Gravity { get; set; }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(orientation == Orientation.Horizontal ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams ? p : new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        // main = the stacking direction, cross = the other one
        private void MeasureOne(View c, int mainSpec, int crossSpec)
        {
            if (orientation == Orientation.Vertical) c.Measure(crossSpec, mainSpec); else c.Measure(mainSpec, crossSpec);
        }
        private bool V => orientation == Orientation.Vertical;
        private int Main(View c) => V ? c.MeasuredHeight : c.MeasuredWidth;
        private int Cross(View c) => V ? c.MeasuredWidth : c.MeasuredHeight;
        private (int main, int cross) MarginSums(View c) { var (l, t, r, b) = Margins(c); return V ? (t + b, l + r) : (l + r, t + b); }
        private (int main, int cross) Dims(ViewGroup.LayoutParams lp) => V ? (lp.Height, lp.Width) : (lp.Width, lp.Height);

        /// <summary>
        /// Baseline alignment, dividers, android:weightSum and measureWithLargestChild are neither
        /// read nor applied here, although Android's LinearLayout supports all of them; weights
        /// share only what is left after the unweighted children.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int mainSpec = V ? heightMeasureSpec : widthMeasureSpec, crossSpec = V ? widthMeasureSpec : heightMeasureSpec;
            int mainPad = V ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight, crossPad = V ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom;
            bool exactMain = MeasureSpec.GetMode(mainSpec) == MeasureSpecMode.Exactly;
            int used = 0, cross = 0;
            float totalWeight = 0;
            var weighted = new List<View>();
            foreach (View c in Children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var lp = c.LayoutParameters as LayoutParams ?? new LayoutParams(c.LayoutParameters ?? GenerateDefaultLayoutParams());
                var (mm, cm) = MarginSums(c);
                var (dMain, dCross) = Dims(lp);
                if (lp.Weight > 0) { totalWeight += lp.Weight; weighted.Add(c); }
                if (lp.Weight > 0 && dMain == 0 && exactMain) { used += mm; continue; } // measured once the space left is known
                MeasureOne(c, GetChildMeasureSpec(mainSpec, mainPad + used + mm, dMain), GetChildMeasureSpec(crossSpec, crossPad + cm, dCross));
                used += Main(c) + mm;
                cross = Math.Max(cross, Cross(c) + cm);
            }
            int mainSize = ResolveSize(used + mainPad, mainSpec);
            // With a weight and an AtMost spec, the group takes the spec's full size and shares
            // out the rest (spec 300, padding 0, children using 100: the one weighted child gains
            // 200). Android's LinearLayout first resolves to its content size, so weights share
            // only what that leaves, often nothing.
            if (totalWeight > 0 && MeasureSpec.GetMode(mainSpec) != MeasureSpecMode.Unspecified)
            {
                int left = MeasureSpec.GetSize(mainSpec) - mainPad - used;
                foreach (View c in weighted)
                {
                    var lp = (LayoutParams)c.LayoutParameters;
                    int share = (int)(left * lp.Weight / totalWeight);
                    left -= share; totalWeight -= lp.Weight;
                    var (mm, cm) = MarginSums(c);
                    var (dMain, dCross) = Dims(lp);
                    int size = Math.Max(0, (dMain == 0 && exactMain ? 0 : Main(c)) + share);
                    MeasureOne(c, MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly), GetChildMeasureSpec(crossSpec, crossPad + cm, dCross));
                    cross = Math.Max(cross, Cross(c) + cm);
                }
                mainSize = MeasureSpec.GetSize(mainSpec);
            }
            int crossSize = ResolveSize(cross + crossPad, crossSpec);
            if (V) SetMeasuredDimension(crossSize, mainSize); else SetMeasuredDimension(mainSize, crossSize);
            if (MeasureSpec.GetMode(crossSpec) == MeasureSpecMode.Exactly) return;
            // children matching the cross size of a group not given it exactly are measured again at the final size
            foreach (View c in Children)
            {
                if (c.Visibility == ViewStates.Gone || c.LayoutParameters == null || Dims(c.LayoutParameters).cross != ViewGroup.LayoutParams.MatchParent) continue;
                MeasureOne(c, MeasureSpec.MakeMeasureSpec(Main(c), MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(Math.Max(0, crossSize - crossPad - MarginSums(c).cross), MeasureSpecMode.Exactly));
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int total = 0;
            foreach (View c in Children) if (c.Visibility != ViewStates.Gone) total += Main(c) + MarginSums(c).main;
            int mainStart = V ? PaddingTop : PaddingLeft, mainEnd = V ? b - t - PaddingBottom : r - l - PaddingRight;
            int crossStart = V ? PaddingLeft : PaddingTop, crossEnd = V ? r - l - PaddingRight : b - t - PaddingBottom;
            int pos = Place(Gravity, V, mainStart, mainEnd, total, 0, 0);
            foreach (View c in Children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var (ml, mt, mr, mb) = Margins(c);
                GravityFlags g = c.LayoutParameters is LayoutParams lp && lp.Gravity != GravityFlags.NoGravity ? lp.Gravity : Gravity;
                int across = Place(g, !V, crossStart, crossEnd, Cross(c), V ? ml : mt, V ? mr : mb);
                pos += V ? mt : ml;
                if (V) c.Layout(across, pos, across + c.MeasuredWidth, pos + c.MeasuredHeight);
                else c.Layout(pos, across, pos + c.MeasuredWidth, across + c.MeasuredHeight);
                pos += Main(c) + (V ? mb : mr);
            }
        }
    }

    /// <summary>Children placed by their rules against the parent (alignParent..., center...); rules against siblings are not kept (the app uses none).</summary>
    public class RelativeLayout : ViewGroup
    {
        public const int True = -1;

        public new class LayoutParams : MarginLayoutParams
        {
            private static readonly string[] Attrs = { "layout_alignParentLeft", "layout_alignParentTop", "layout_alignParentRight", "layout_alignParentBottom", "layout_centerInParent", "layout_centerHorizontal", "layout_centerVertical" };
            private readonly bool[] rules = new bool[16];
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { if (source is LayoutParams r) Array.Copy(r.rules, rules, rules.Length); }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                // Only the seven parent rules are read, kept at the indices of Android's
                // RelativeLayout constants (ALIGN_PARENT_LEFT at 9 through CENTER_VERTICAL at 15).
                // Sibling rules such as layout_below, the start/end forms and AddRule are absent,
                // so params made from (width, height) carry no rules.
                for (int i = 0; i < Attrs.Length; i++) rules[i + 9] = (attrs as XmlAttributeSet)?.Android(Attrs[i]) == "true";
            }

            // right/bottom win over centring, as Android places a child by its edges first
            internal GravityFlags Gravity => (rules[11] && !rules[9] ? GravityFlags.Right : rules[13] || rules[14] ? GravityFlags.CenterHorizontal : 0)
                | (rules[12] && !rules[10] ? GravityFlags.Bottom : rules[13] || rules[15] ? GravityFlags.CenterVertical : 0);
        }

        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams ? p : new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => MeasureFrame(widthMeasureSpec, heightMeasureSpec);
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutFrame(r - l, b - t, c => (c.LayoutParameters as LayoutParams)?.Gravity ?? GravityFlags.NoGravity);
    }
}
