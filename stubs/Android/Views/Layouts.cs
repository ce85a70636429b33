// Stands in for Android.Widget FrameLayout, LinearLayout, RelativeLayout (with their LayoutParams), Orientation and LayoutRules: plain measure and layout rules.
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

    /// <summary>Children overlaid at their gravity (top-left by default).</summary>
    public class FrameLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is LayoutParams f) Gravity = f.Gravity;
                else if (source is LinearLayout.LayoutParams l) Gravity = l.Gravity;
            }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                Gravity = XmlAttributeSet.ParseGravity((attrs as XmlAttributeSet)?.Android("layout_gravity"));
            }
            public GravityFlags Gravity { get; set; } = GravityFlags.NoGravity;
        }

        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams ? p : new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasureFramed(widthMeasureSpec, heightMeasureSpec);
            RemeasureMatchParent(this, widthMeasureSpec, heightMeasureSpec);
        }

        /// <summary>When the group's own size was not exact, children that match the parent are measured again at the group's final size.</summary>
        internal static void RemeasureMatchParent(ViewGroup g, int widthMeasureSpec, int heightMeasureSpec)
        {
            bool exactW = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Exactly, exactH = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Exactly;
            if (exactW && exactH) return;
            for (int i = 0; i < g.ChildCount; i++)
            {
                View c = g.GetChildAt(i);
                ViewGroup.LayoutParams lp = c.LayoutParameters;
                if (c.Visibility == ViewStates.Gone || lp == null) continue;
                if (lp.Width != ViewGroup.LayoutParams.MatchParent && lp.Height != ViewGroup.LayoutParams.MatchParent) continue;
                var m = lp as MarginLayoutParams;
                int w = lp.Width == ViewGroup.LayoutParams.MatchParent
                    ? MeasureSpec.MakeMeasureSpec(Math.Max(0, g.MeasuredWidth - g.PaddingLeft - g.PaddingRight - (m?.LeftMargin ?? 0) - (m?.RightMargin ?? 0)), MeasureSpecMode.Exactly)
                    : GetChildMeasureSpec(widthMeasureSpec, g.PaddingLeft + g.PaddingRight + (m?.LeftMargin ?? 0) + (m?.RightMargin ?? 0), lp.Width);
                int h = lp.Height == ViewGroup.LayoutParams.MatchParent
                    ? MeasureSpec.MakeMeasureSpec(Math.Max(0, g.MeasuredHeight - g.PaddingTop - g.PaddingBottom - (m?.TopMargin ?? 0) - (m?.BottomMargin ?? 0)), MeasureSpecMode.Exactly)
                    : GetChildMeasureSpec(heightMeasureSpec, g.PaddingTop + g.PaddingBottom + (m?.TopMargin ?? 0) + (m?.BottomMargin ?? 0), lp.Height);
                c.Measure(w, h);
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom) => LayoutChildrenFramed(left, top, right, bottom);
    }

    /// <summary>Children one after another, vertically or horizontally; weights share the space left.</summary>
    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is LayoutParams l) { Weight = l.Weight; Gravity = l.Gravity; }
            }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var a = attrs as XmlAttributeSet;
                if (a == null) return;
                Weight = a.ParseFloat(a.Android("layout_weight"), 0f);
                Gravity = XmlAttributeSet.ParseGravity(a.Android("layout_gravity"));
            }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; } = GravityFlags.NoGravity;
        }

        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            var a = attrs as XmlAttributeSet;
            if (a == null) return;
            Orientation = a.Android("orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            Gravity = XmlAttributeSet.ParseGravity(a.Android("gravity"));
            WeightSum = a.ParseFloat(a.Android("weightSum"), -1f);
        }
        public LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private Orientation orientation = Orientation.Horizontal;
        public Orientation Orientation { get => orientation; set { orientation = value; RequestLayout(); } }
        public GravityFlags Gravity { get; set; } = GravityFlags.NoGravity;
        public void SetGravity(GravityFlags gravity) { Gravity = gravity; RequestLayout(); }
        public float WeightSum { get; set; } = -1f;

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => orientation == Orientation.Horizontal
            ? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            : new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams ? p : new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            bool vertical = orientation == Orientation.Vertical;
            int mainSpec = vertical ? heightMeasureSpec : widthMeasureSpec, crossSpec = vertical ? widthMeasureSpec : heightMeasureSpec;
            int mainPad = vertical ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight;
            int crossPad = vertical ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom;
            int used = 0, cross = 0;
            float totalWeight = 0;
            var weighted = new List<View>();
            for (int i = 0; i < ChildCount; i++)
            {
                View c = GetChildAt(i);
                if (c.Visibility == ViewStates.Gone) continue;
                var lp = c.LayoutParameters as LayoutParams ?? new LayoutParams(c.LayoutParameters ?? GenerateDefaultLayoutParams());
                int mainMargins = vertical ? lp.TopMargin + lp.BottomMargin : lp.LeftMargin + lp.RightMargin;
                int crossMargins = vertical ? lp.LeftMargin + lp.RightMargin : lp.TopMargin + lp.BottomMargin;
                if (lp.Weight > 0) { totalWeight += lp.Weight; weighted.Add(c); }
                if (lp.Weight > 0 && (vertical ? lp.Height : lp.Width) == 0 && MeasureSpec.GetMode(mainSpec) == MeasureSpecMode.Exactly)
                {
                    used += mainMargins; // measured once the space left is known
                    continue;
                }
                int mainChildSpec = GetChildMeasureSpec(mainSpec, mainPad + used + mainMargins, vertical ? lp.Height : lp.Width);
                if (MeasureSpec.GetMode(mainSpec) != MeasureSpecMode.Unspecified && lp.Weight <= 0 && (vertical ? lp.Height : lp.Width) == ViewGroup.LayoutParams.MatchParent)
                {
                    mainChildSpec = MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasureSpec.GetSize(mainSpec) - mainPad - used - mainMargins), MeasureSpec.GetMode(mainSpec));
                }
                int crossChildSpec = GetChildMeasureSpec(crossSpec, crossPad + crossMargins, vertical ? lp.Width : lp.Height);
                if (vertical) c.Measure(crossChildSpec, mainChildSpec); else c.Measure(mainChildSpec, crossChildSpec);
                used += (vertical ? c.MeasuredHeight : c.MeasuredWidth) + mainMargins;
                cross = Math.Max(cross, (vertical ? c.MeasuredWidth : c.MeasuredHeight) + crossMargins);
            }

            int mainSize = ResolveSize(Math.Max(used + mainPad, vertical ? SuggestedMinimumHeight : SuggestedMinimumWidth), mainSpec);
            if (totalWeight > 0 && MeasureSpec.GetMode(mainSpec) != MeasureSpecMode.Unspecified)
            {
                int left = MeasureSpec.GetSize(mainSpec) - mainPad - used;
                float weightSum = WeightSum > 0 ? WeightSum : totalWeight;
                foreach (View c in weighted)
                {
                    var lp = (LayoutParams)c.LayoutParameters;
                    int share = weightSum <= 0 ? 0 : (int)(left * lp.Weight / weightSum);
                    left -= share; weightSum -= lp.Weight;
                    int current = (vertical ? lp.Height : lp.Width) == 0 && MeasureSpec.GetMode(mainSpec) == MeasureSpecMode.Exactly ? 0 : (vertical ? c.MeasuredHeight : c.MeasuredWidth);
                    int size = Math.Max(0, current + share);
                    int crossMargins = vertical ? lp.LeftMargin + lp.RightMargin : lp.TopMargin + lp.BottomMargin;
                    int crossChildSpec = GetChildMeasureSpec(crossSpec, crossPad + crossMargins, vertical ? lp.Width : lp.Height);
                    int mainChildSpec = MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
                    if (vertical) c.Measure(crossChildSpec, mainChildSpec); else c.Measure(mainChildSpec, crossChildSpec);
                    cross = Math.Max(cross, (vertical ? c.MeasuredWidth : c.MeasuredHeight) + crossMargins);
                }
                mainSize = MeasureSpec.GetSize(mainSpec);
            }
            int crossSize = ResolveSize(Math.Max(cross + crossPad, vertical ? SuggestedMinimumWidth : SuggestedMinimumHeight), crossSpec);
            if (vertical) SetMeasuredDimension(crossSize, mainSize); else SetMeasuredDimension(mainSize, crossSize);

            // children matching the cross size of a group that was not given it exactly are measured again at the final size
            if (MeasureSpec.GetMode(crossSpec) != MeasureSpecMode.Exactly)
            {
                for (int i = 0; i < ChildCount; i++)
                {
                    View c = GetChildAt(i);
                    var lp = c.LayoutParameters as LayoutParams;
                    if (c.Visibility == ViewStates.Gone || lp == null || (vertical ? lp.Width : lp.Height) != ViewGroup.LayoutParams.MatchParent) continue;
                    int crossMargins = vertical ? lp.LeftMargin + lp.RightMargin : lp.TopMargin + lp.BottomMargin;
                    int crossChildSpec = MeasureSpec.MakeMeasureSpec(Math.Max(0, crossSize - crossPad - crossMargins), MeasureSpecMode.Exactly);
                    int mainChildSpec = MeasureSpec.MakeMeasureSpec(vertical ? c.MeasuredHeight : c.MeasuredWidth, MeasureSpecMode.Exactly);
                    if (vertical) c.Measure(crossChildSpec, mainChildSpec); else c.Measure(mainChildSpec, crossChildSpec);
                }
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            bool vertical = orientation == Orientation.Vertical;
            int width = r - l, height = b - t;
            int total = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                View c = GetChildAt(i);
                if (c.Visibility == ViewStates.Gone) continue;
                var m = c.LayoutParameters as MarginLayoutParams;
                total += vertical ? c.MeasuredHeight + (m?.TopMargin ?? 0) + (m?.BottomMargin ?? 0) : c.MeasuredWidth + (m?.LeftMargin ?? 0) + (m?.RightMargin ?? 0);
            }
            int pos;
            if (vertical)
            {
                int space = height - PaddingTop - PaddingBottom - total;
                pos = PaddingTop + ((Gravity & GravityFlags.Bottom) == GravityFlags.Bottom && (Gravity & GravityFlags.FillVertical) != GravityFlags.FillVertical ? space
                    : (Gravity & GravityFlags.CenterVertical) != 0 && (Gravity & GravityFlags.Top) != GravityFlags.Top ? space / 2 : 0);
            }
            else
            {
                int space = width - PaddingLeft - PaddingRight - total;
                pos = PaddingLeft + ((Gravity & GravityFlags.Right) == GravityFlags.Right && (Gravity & GravityFlags.FillHorizontal) != GravityFlags.FillHorizontal ? space
                    : (Gravity & GravityFlags.CenterHorizontal) != 0 && (Gravity & GravityFlags.Left) != GravityFlags.Left ? space / 2 : 0);
            }
            for (int i = 0; i < ChildCount; i++)
            {
                View c = GetChildAt(i);
                if (c.Visibility == ViewStates.Gone) continue;
                var lp = c.LayoutParameters as LayoutParams;
                GravityFlags g = lp != null && lp.Gravity != GravityFlags.NoGravity ? lp.Gravity : Gravity;
                int lm = lp?.LeftMargin ?? 0, tm = lp?.TopMargin ?? 0, rm = lp?.RightMargin ?? 0, bm = lp?.BottomMargin ?? 0;
                int w = c.MeasuredWidth, h = c.MeasuredHeight;
                if (vertical)
                {
                    int x = PaddingLeft + lm;
                    int room = width - PaddingLeft - PaddingRight - w - lm - rm;
                    if ((g & GravityFlags.Right) == GravityFlags.Right && (g & GravityFlags.FillHorizontal) != GravityFlags.FillHorizontal) x += room;
                    else if ((g & GravityFlags.CenterHorizontal) != 0 && (g & GravityFlags.Left) != GravityFlags.Left) x += room / 2;
                    c.Layout(x, pos + tm, x + w, pos + tm + h);
                    pos += tm + h + bm;
                }
                else
                {
                    int y = PaddingTop + tm;
                    int room = height - PaddingTop - PaddingBottom - h - tm - bm;
                    if ((g & GravityFlags.Bottom) == GravityFlags.Bottom && (g & GravityFlags.FillVertical) != GravityFlags.FillVertical) y += room;
                    else if ((g & GravityFlags.CenterVertical) != 0 && (g & GravityFlags.Top) != GravityFlags.Top) y += room / 2;
                    c.Layout(pos + lm, y, pos + lm + w, y + h);
                    pos += lm + w + rm;
                }
            }
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
        AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14,
        CenterVertical = 15, StartOf = 16, EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21
    }

    /// <summary>Children placed by their rules relative to the parent and to siblings (anchors by id); plain, without chains of wrap_content.</summary>
    public class RelativeLayout : ViewGroup
    {
        public const int True = -1;

        public new class LayoutParams : MarginLayoutParams
        {
            private readonly int[] rules = new int[22];
            private static readonly (string attr, LayoutRules rule, bool anchor)[] Attrs =
            {
                ("layout_toLeftOf", LayoutRules.LeftOf, true), ("layout_toRightOf", LayoutRules.RightOf, true), ("layout_above", LayoutRules.Above, true),
                ("layout_below", LayoutRules.Below, true), ("layout_alignBaseline", LayoutRules.AlignBaseline, true), ("layout_alignLeft", LayoutRules.AlignLeft, true),
                ("layout_alignTop", LayoutRules.AlignTop, true), ("layout_alignRight", LayoutRules.AlignRight, true), ("layout_alignBottom", LayoutRules.AlignBottom, true),
                ("layout_alignParentLeft", LayoutRules.AlignParentLeft, false), ("layout_alignParentTop", LayoutRules.AlignParentTop, false),
                ("layout_alignParentRight", LayoutRules.AlignParentRight, false), ("layout_alignParentBottom", LayoutRules.AlignParentBottom, false),
                ("layout_centerInParent", LayoutRules.CenterInParent, false), ("layout_centerHorizontal", LayoutRules.CenterHorizontal, false),
                ("layout_centerVertical", LayoutRules.CenterVertical, false), ("layout_toStartOf", LayoutRules.LeftOf, true), ("layout_toEndOf", LayoutRules.RightOf, true),
                ("layout_alignStart", LayoutRules.AlignLeft, true), ("layout_alignEnd", LayoutRules.AlignRight, true),
                ("layout_alignParentStart", LayoutRules.AlignParentLeft, false), ("layout_alignParentEnd", LayoutRules.AlignParentRight, false)
            };

            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is LayoutParams r) Array.Copy(r.rules, rules, rules.Length);
            }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var a = attrs as XmlAttributeSet;
                if (a == null) return;
                foreach (var (attr, rule, anchor) in Attrs)
                {
                    string v = a.Android(attr);
                    if (v == null) continue;
                    if (anchor) rules[(int)rule] = ResourceNames.IdOfReference(v);
                    else if (v == "true") rules[(int)rule] = True;
                }
            }

            public void AddRule(LayoutRules verb) => rules[(int)Normal(verb)] = True;
            public void AddRule(LayoutRules verb, int subject) => rules[(int)Normal(verb)] = subject;
            public void RemoveRule(LayoutRules verb) => rules[(int)Normal(verb)] = 0;
            public int GetRule(LayoutRules verb) => rules[(int)Normal(verb)];
            public int[] GetRules() => (int[])rules.Clone();

            private static LayoutRules Normal(LayoutRules r)
            {
                switch (r)
                {
                    case LayoutRules.StartOf: return LayoutRules.LeftOf;
                    case LayoutRules.EndOf: return LayoutRules.RightOf;
                    case LayoutRules.AlignStart: return LayoutRules.AlignLeft;
                    case LayoutRules.AlignEnd: return LayoutRules.AlignRight;
                    case LayoutRules.AlignParentStart: return LayoutRules.AlignParentLeft;
                    case LayoutRules.AlignParentEnd: return LayoutRules.AlignParentRight;
                    default: return r;
                }
            }
            internal int Rule(LayoutRules r) => rules[(int)r];
            internal int L, T, R, B; // the child's frame found by the last measure
        }

        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Gravity = XmlAttributeSet.ParseGravity((attrs as XmlAttributeSet)?.Android("gravity"));
        }
        public RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public GravityFlags Gravity { get; set; }
        public void SetGravity(GravityFlags gravity) { Gravity = gravity; RequestLayout(); }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams ? p : new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasureSpecMode wMode = MeasureSpec.GetMode(widthMeasureSpec), hMode = MeasureSpec.GetMode(heightMeasureSpec);
            int width = wMode == MeasureSpecMode.Unspecified ? Screen.Width : MeasureSpec.GetSize(widthMeasureSpec);
            int height = hMode == MeasureSpecMode.Unspecified ? Screen.Height : MeasureSpec.GetSize(heightMeasureSpec);
            Place(width, height, wMode, hMode);
            if (wMode != MeasureSpecMode.Exactly || hMode != MeasureSpecMode.Exactly)
            {
                int maxR = 0, maxB = 0;
                for (int i = 0; i < ChildCount; i++)
                {
                    View c = GetChildAt(i);
                    if (c.Visibility == ViewStates.Gone || !(c.LayoutParameters is LayoutParams lp)) continue;
                    maxR = Math.Max(maxR, lp.R + lp.RightMargin);
                    maxB = Math.Max(maxB, lp.B + lp.BottomMargin);
                }
                int w = wMode == MeasureSpecMode.Exactly ? width : ResolveSize(Math.Max(maxR + PaddingRight, SuggestedMinimumWidth), widthMeasureSpec);
                int h = hMode == MeasureSpecMode.Exactly ? height : ResolveSize(Math.Max(maxB + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec);
                if (w != width || h != height) Place(w, h, MeasureSpecMode.Exactly, MeasureSpecMode.Exactly);
                width = w; height = h;
            }
            SetMeasuredDimension(width, height);
        }

        // places every child: rules against the parent, then against siblings placed before (two rounds for later anchors)
        private void Place(int width, int height, MeasureSpecMode wMode, MeasureSpecMode hMode)
        {
            var placed = new HashSet<View>();
            for (int round = 0; round < 2; round++)
            {
                for (int i = 0; i < ChildCount; i++)
                {
                    View c = GetChildAt(i);
                    if (c.Visibility == ViewStates.Gone) continue;
                    if (!(c.LayoutParameters is LayoutParams lp)) { c.LayoutParameters = lp = new LayoutParams(c.LayoutParameters ?? GenerateDefaultLayoutParams()); }
                    int left = PaddingLeft, right = width - PaddingRight, top = PaddingTop, bottom = height - PaddingBottom;
                    bool leftSet = false, rightSet = false, topSet = false, bottomSet = false;
                    LayoutParams A(LayoutRules r) { int id = lp.Rule(r); if (id == 0) return null; View a = FindSibling(id); return a != null && a != c && a.Visibility != ViewStates.Gone && a.LayoutParameters is LayoutParams alp ? alp : null; }
                    LayoutParams an;
                    if ((an = A(LayoutRules.RightOf)) != null) { left = an.R + an.RightMargin; leftSet = true; }
                    if ((an = A(LayoutRules.LeftOf)) != null) { right = an.L - an.LeftMargin; rightSet = true; }
                    if ((an = A(LayoutRules.AlignLeft)) != null) { left = an.L; leftSet = true; }
                    if ((an = A(LayoutRules.AlignRight)) != null) { right = an.R; rightSet = true; }
                    if (lp.Rule(LayoutRules.AlignParentLeft) != 0) { left = PaddingLeft; leftSet = true; }
                    if (lp.Rule(LayoutRules.AlignParentRight) != 0) { right = width - PaddingRight; rightSet = true; }
                    if ((an = A(LayoutRules.Below)) != null) { top = an.B + an.BottomMargin; topSet = true; }
                    if ((an = A(LayoutRules.Above)) != null) { bottom = an.T - an.TopMargin; bottomSet = true; }
                    if ((an = A(LayoutRules.AlignTop)) != null || (an = A(LayoutRules.AlignBaseline)) != null) { top = an.T; topSet = true; }
                    if ((an = A(LayoutRules.AlignBottom)) != null) { bottom = an.B; bottomSet = true; }
                    if (lp.Rule(LayoutRules.AlignParentTop) != 0) { top = PaddingTop; topSet = true; }
                    if (lp.Rule(LayoutRules.AlignParentBottom) != 0) { bottom = height - PaddingBottom; bottomSet = true; }

                    int availW = Math.Max(0, right - left - lp.LeftMargin - lp.RightMargin), availH = Math.Max(0, bottom - top - lp.TopMargin - lp.BottomMargin);
                    int ws = lp.Width >= 0 ? MeasureSpec.MakeMeasureSpec(lp.Width, MeasureSpecMode.Exactly)
                        : lp.Width == ViewGroup.LayoutParams.MatchParent || (leftSet && rightSet) ? MeasureSpec.MakeMeasureSpec(availW, wMode == MeasureSpecMode.Unspecified && !(leftSet && rightSet) ? MeasureSpecMode.AtMost : MeasureSpecMode.Exactly)
                        : MeasureSpec.MakeMeasureSpec(availW, MeasureSpecMode.AtMost);
                    int hs = lp.Height >= 0 ? MeasureSpec.MakeMeasureSpec(lp.Height, MeasureSpecMode.Exactly)
                        : lp.Height == ViewGroup.LayoutParams.MatchParent || (topSet && bottomSet) ? MeasureSpec.MakeMeasureSpec(availH, hMode == MeasureSpecMode.Unspecified && !(topSet && bottomSet) ? MeasureSpecMode.AtMost : MeasureSpecMode.Exactly)
                        : MeasureSpec.MakeMeasureSpec(availH, MeasureSpecMode.AtMost);
                    c.Measure(ws, hs);
                    int w = c.MeasuredWidth, h = c.MeasuredHeight;

                    bool centerH = lp.Rule(LayoutRules.CenterInParent) != 0 || lp.Rule(LayoutRules.CenterHorizontal) != 0;
                    bool centerV = lp.Rule(LayoutRules.CenterInParent) != 0 || lp.Rule(LayoutRules.CenterVertical) != 0;
                    int x, y;
                    if (centerH && !leftSet && !rightSet) x = (width - w) / 2;
                    else if (rightSet && !leftSet) x = right - lp.RightMargin - w;
                    else if (!leftSet && (Gravity & GravityFlags.CenterHorizontal) != 0 && (Gravity & GravityFlags.Left) != GravityFlags.Left) x = (width - w) / 2;
                    else x = left + lp.LeftMargin;
                    if (centerV && !topSet && !bottomSet) y = (height - h) / 2;
                    else if (bottomSet && !topSet) y = bottom - lp.BottomMargin - h;
                    else if (!topSet && (Gravity & GravityFlags.CenterVertical) != 0 && (Gravity & GravityFlags.Top) != GravityFlags.Top) y = (height - h) / 2;
                    else y = top + lp.TopMargin;
                    lp.L = x; lp.T = y; lp.R = x + w; lp.B = y + h;
                    placed.Add(c);
                }
            }
        }

        private View FindSibling(int id)
        {
            for (int i = 0; i < ChildCount; i++) if (GetChildAt(i).Id == id) return GetChildAt(i);
            return null;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                View c = GetChildAt(i);
                if (c.Visibility == ViewStates.Gone || !(c.LayoutParameters is LayoutParams lp)) continue;
                c.Layout(lp.L, lp.T, lp.L + c.MeasuredWidth, lp.T + c.MeasuredHeight);
            }
        }
    }
}
