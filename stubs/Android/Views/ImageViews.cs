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
    public class ImageView : View
    {
        public sealed class ScaleType : Java.Lang.Object
        {
            private readonly string name;
            private ScaleType(string name) { this.name = name; }
            public static readonly ScaleType Center = new ScaleType("CENTER");
            public static readonly ScaleType CenterCrop = new ScaleType("CENTER_CROP");
            public static readonly ScaleType CenterInside = new ScaleType("CENTER_INSIDE");
            public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");
            public static readonly ScaleType FitEnd = new ScaleType("FIT_END");
            public static readonly ScaleType FitStart = new ScaleType("FIT_START");
            public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
            public static readonly ScaleType Matrix = new ScaleType("MATRIX");
            public override string ToString() => name;

            internal static ScaleType Parse(string v)
            {
                switch (v)
                {
                    case "center": return Center;
                    case "centerCrop": return CenterCrop;
                    case "centerInside": return CenterInside;
                    case "fitEnd": return FitEnd;
                    case "fitStart": return FitStart;
                    case "fitXY": return FitXy;
                    case "matrix": return Matrix;
                    default: return FitCenter;
                }
            }
        }

        private Drawable drawable;
        private ScaleType scaleType = ScaleType.FitCenter;

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            var a = attrs as XmlAttributeSet;
            if (a == null) return;
            string v;
            if ((v = a.Android("src")) != null) drawable = a.ResolveDrawable(v);
            if ((v = a.Android("scaleType")) != null) scaleType = ScaleType.Parse(v);
            if ((v = a.Android("adjustViewBounds")) != null) AdjustViewBounds = v == "true";
        }
        public ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable => drawable;
        public bool AdjustViewBounds { get; set; }
        public Android.Graphics.Matrix ImageMatrix { get; set; } = new Android.Graphics.Matrix();
        public ScaleType GetScaleType() => scaleType;
        public void SetScaleType(ScaleType type) { scaleType = type ?? ScaleType.FitCenter; Invalidate(); }

        public virtual void SetImageDrawable(Drawable d)
        {
            bool resize = Size(d) != Size(drawable);
            drawable = d;
            if (resize) RequestLayout();
            Invalidate();
        }

        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(Resources, bm));
        public virtual void SetImageResource(int resId) => SetImageDrawable(resId == 0 ? null : Resources.GetDrawable(resId));
        public void SetColorFilter(Color color) => drawable?.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(ColorFilter cf) => drawable?.SetColorFilter(cf);
        public void ClearColorFilter() => drawable?.SetColorFilter(null);
        public int ImageAlpha { get; set; } = 255;
        public void SetImageAlpha(int alpha) { ImageAlpha = alpha; Invalidate(); }

        private static (int, int) Size(Drawable d) => d == null ? (0, 0) : (Math.Max(0, d.IntrinsicWidth), Math.Max(0, d.IntrinsicHeight));

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var (dw, dh) = Size(drawable);
            int w = Math.Max(dw + PaddingLeft + PaddingRight, SuggestedMinimumWidth);
            int h = Math.Max(dh + PaddingTop + PaddingBottom, SuggestedMinimumHeight);
            int rw = ResolveSize(w, widthMeasureSpec), rh = ResolveSize(h, heightMeasureSpec);
            if (AdjustViewBounds && dw > 0 && dh > 0)
            {
                bool fixedW = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Exactly, fixedH = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Exactly;
                if (fixedW && !fixedH) rh = ResolveSize((rw - PaddingLeft - PaddingRight) * dh / dw + PaddingTop + PaddingBottom, heightMeasureSpec);
                else if (fixedH && !fixedW) rw = ResolveSize((rh - PaddingTop - PaddingBottom) * dw / dh + PaddingLeft + PaddingRight, widthMeasureSpec);
            }
            SetMeasuredDimension(rw, rh);
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (drawable == null) return;
            int vw = Width - PaddingLeft - PaddingRight, vh = Height - PaddingTop - PaddingBottom;
            var (dw, dh) = Size(drawable);
            int save = canvas.Save();
            canvas.ClipRect(PaddingLeft, PaddingTop, PaddingLeft + vw, PaddingTop + vh);
            canvas.Translate(PaddingLeft, PaddingTop);
            if (dw <= 0 || dh <= 0 || scaleType == ScaleType.FitXy)
            {
                drawable.SetBounds(0, 0, vw, vh);
            }
            else if (scaleType == ScaleType.Matrix)
            {
                drawable.SetBounds(0, 0, dw, dh);
                canvas.Concat(ImageMatrix);
            }
            else
            {
                float s;
                if (scaleType == ScaleType.Center) s = 1f;
                else if (scaleType == ScaleType.CenterCrop) s = Math.Max(vw / (float)dw, vh / (float)dh);
                else if (scaleType == ScaleType.CenterInside) s = Math.Min(1f, Math.Min(vw / (float)dw, vh / (float)dh));
                else s = Math.Min(vw / (float)dw, vh / (float)dh);
                float w = dw * s, h = dh * s;
                float x = scaleType == ScaleType.FitStart ? 0 : scaleType == ScaleType.FitEnd ? vw - w : (vw - w) / 2;
                float y = scaleType == ScaleType.FitStart ? 0 : scaleType == ScaleType.FitEnd ? vh - h : (vh - h) / 2;
                drawable.SetBounds((int)Math.Round(x), (int)Math.Round(y), (int)Math.Round(x + w), (int)Math.Round(y + h));
            }
            drawable.Draw(canvas);
            canvas.RestoreToCount(save);
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = Focusable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = Focusable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = Focusable = true; }
        public ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Clickable = Focusable = true; }
    }
}
