// Stands in for Android.Widget ImageView (with ScaleType) and ImageButton: a drawable sized and drawn by its scale type.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidStub;

namespace Android.Widget
{
    /// <summary>
    /// An ImageView measures to its drawable's intrinsic size plus padding, then draws the drawable
    /// clipped to the padded area and scaled by its scale type. Only four scale types exist in this
    /// stub, so Android's centerCrop, fitStart, fitEnd and matrix are missing, and any other XML
    /// scaleType value draws as fitCenter.
    /// </summary>
    public class ImageView : View
    {
        public sealed class ScaleType : Java.Lang.Object
        {
            private readonly string name;
            private ScaleType(string name) { this.name = name; }
            public static readonly ScaleType Center = new ScaleType("CENTER");
            public static readonly ScaleType CenterInside = new ScaleType("CENTER_INSIDE");
            public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");
            public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
            public override string ToString() => name;
        }

        private Drawable drawable;
        private ScaleType scaleType = ScaleType.FitCenter;

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (!(attrs is XmlAttributeSet a)) return;
            drawable = a.ResolveDrawable(a.Android("src"));
            string v = a.Android("scaleType");
            if (v != null) scaleType = v == "center" ? ScaleType.Center : v == "centerInside" ? ScaleType.CenterInside : v == "fitXY" ? ScaleType.FitXy : ScaleType.FitCenter;
        }

        public Drawable Drawable => drawable;
        public void SetScaleType(ScaleType type) => scaleType = type ?? ScaleType.FitCenter;

        public virtual void SetImageDrawable(Drawable d)
        {
            bool resize = Size(d) != Size(drawable);
            drawable = d;
            if (resize) RequestLayout();
        }

        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(Resources, bm));
        public virtual void SetImageResource(int resId) => SetImageDrawable(resId == 0 ? null : Resources.GetDrawable(resId));

        private static (int, int) Size(Drawable d) => d == null ? (0, 0) : (Math.Max(0, d.IntrinsicWidth), Math.Max(0, d.IntrinsicHeight));

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var (dw, dh) = Size(drawable);
            SetMeasuredDimension(ResolveSize(dw + PaddingLeft + PaddingRight, widthMeasureSpec), ResolveSize(dh + PaddingTop + PaddingBottom, heightMeasureSpec));
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (drawable == null) return;
            int vw = Width - PaddingLeft - PaddingRight, vh = Height - PaddingTop - PaddingBottom;
            var (dw, dh) = Size(drawable);
            float s = scaleType == ScaleType.Center ? 1f : Math.Min(vw / (float)Math.Max(1, dw), vh / (float)Math.Max(1, dh));
            if (scaleType == ScaleType.CenterInside) s = Math.Min(1f, s);
            float w = dw * s, h = dh * s;
            if (dw <= 0 || dh <= 0 || scaleType == ScaleType.FitXy) { w = vw; h = vh; }
            int x = PaddingLeft + (int)((vw - w) / 2), y = PaddingTop + (int)((vh - h) / 2);
            int save = canvas.Save();
            canvas.ClipRect(PaddingLeft, PaddingTop, PaddingLeft + vw, PaddingTop + vh);
            drawable.SetBounds(x, y, x + (int)Math.Round(w), y + (int)Math.Round(h));
            drawable.Draw(canvas);
            canvas.RestoreToCount(save);
        }
    }

    public class ImageButton : ImageView
    {
        /// <summary>
        /// Unlike Android's ImageButton, this stub sets no default button background.
        /// </summary>
        public ImageButton(Context context) : base(context) { Clickable = Focusable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = Focusable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = Focusable = true; }
    }
}
