// Stands in for Android.Graphics.Paint (+ Style, Cap, Join, Align, PaintFlags), PorterDuffXfermode, PorterDuff.Mode, Region.Op: paint state handed on to SkiaSharp.
using System;
using SkiaSharp;

namespace Android.Graphics
{
    [Flags]
    public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4 }

    public class Paint : Java.Lang.Object
    {
        // Java enums are bound as classes with one instance per value.
        public sealed class Style : Java.Lang.Object
        {
            internal readonly SKPaintStyle Sk; private readonly string name;
            private Style(SKPaintStyle s, string n) { Sk = s; name = n; }
            public static readonly Style Fill = new Style(SKPaintStyle.Fill, "FILL");
            public static readonly Style Stroke = new Style(SKPaintStyle.Stroke, "STROKE");
            public static readonly Style FillAndStroke = new Style(SKPaintStyle.StrokeAndFill, "FILL_AND_STROKE");
            public override string ToString() { return name; }
        }
        public sealed class Cap : Java.Lang.Object
        {
            internal readonly SKStrokeCap Sk; private readonly string name;
            private Cap(SKStrokeCap s, string n) { Sk = s; name = n; }
            public static readonly Cap Butt = new Cap(SKStrokeCap.Butt, "BUTT");
            public static readonly Cap Round = new Cap(SKStrokeCap.Round, "ROUND");
            public static readonly Cap Square = new Cap(SKStrokeCap.Square, "SQUARE");
            public override string ToString() { return name; }
        }
        public sealed class Join : Java.Lang.Object
        {
            internal readonly SKStrokeJoin Sk; private readonly string name;
            private Join(SKStrokeJoin s, string n) { Sk = s; name = n; }
            public static readonly Join Miter = new Join(SKStrokeJoin.Miter, "MITER");
            public static readonly Join Round = new Join(SKStrokeJoin.Round, "ROUND");
            public static readonly Join Bevel = new Join(SKStrokeJoin.Bevel, "BEVEL");
            public override string ToString() { return name; }
        }
        public sealed class Align : Java.Lang.Object
        {
            internal readonly SKTextAlign Sk; private readonly string name;
            private Align(SKTextAlign s, string n) { Sk = s; name = n; }
            public static readonly Align Left = new Align(SKTextAlign.Left, "LEFT");
            public static readonly Align Center = new Align(SKTextAlign.Center, "CENTER");
            public static readonly Align Right = new Align(SKTextAlign.Right, "RIGHT");
            public override string ToString() { return name; }
        }

        private PaintFlags flags;
        private int color = unchecked((int)0xFF000000);
        private Style style = Style.Fill;
        private Cap cap = Cap.Butt;
        private Join join = Join.Miter;
        private float strokeWidth, strokeMiter = 4.0f, textSize = 12.0f;
        private Xfermode xfermode;
        private Shader shader;
        private ColorFilter colorFilter;
        private Typeface typeface;
        private Align textAlign = Align.Left;
        private float shadowRadius, shadowDx, shadowDy;
        private int shadowColor;

        public Paint() { }
        public Paint(PaintFlags flags) { this.flags = flags; }
        public Paint(Paint src) { Set(src); }

        public void Set(Paint src)
        {
            // A null source leaves this paint unchanged here, while Android's set(null) throws a
            // NullPointerException.
            if (src == null || src == this) return;
            flags = src.flags; color = src.color; style = src.style; cap = src.cap; join = src.join;
            strokeWidth = src.strokeWidth; strokeMiter = src.strokeMiter; textSize = src.textSize;
            xfermode = src.xfermode; shader = src.shader; colorFilter = src.colorFilter;
            typeface = src.typeface; textAlign = src.textAlign;
            shadowRadius = src.shadowRadius; shadowDx = src.shadowDx; shadowDy = src.shadowDy; shadowColor = src.shadowColor;
        }

        private void SetFlag(PaintFlags f, bool on) { flags = on ? (flags | f) : (flags & ~f); }
        public bool AntiAlias { get { return (flags & PaintFlags.AntiAlias) != 0; } set { SetFlag(PaintFlags.AntiAlias, value); } }
        public bool FilterBitmap { get { return (flags & PaintFlags.FilterBitmap) != 0; } set { SetFlag(PaintFlags.FilterBitmap, value); } }
        public bool Dither { get { return (flags & PaintFlags.Dither) != 0; } set { SetFlag(PaintFlags.Dither, value); } }

        public Color Color { get { return new Color(color); } set { color = value.ToArgb(); } }
        public int Alpha { get { return (color >> 24) & 0xFF; } set { color = (color & 0x00FFFFFF) | ((value & 0xFF) << 24); } }

        public Style GetStyle() { return style; }
        /// <summary>
        /// A null style falls back to FILL here, while Android's setStyle(null) throws a
        /// NullPointerException. The StrokeCap, StrokeJoin and TextAlign setters below likewise
        /// fall back to BUTT, MITER and LEFT where Android throws.
        /// </summary>
        public void SetStyle(Style s) { style = s ?? Style.Fill; }
        public Cap StrokeCap { get { return cap; } set { cap = value ?? Cap.Butt; } }
        public Join StrokeJoin { get { return join; } set { join = value ?? Join.Miter; } }
        public float StrokeWidth { get { return strokeWidth; } set { if (value >= 0) strokeWidth = value; } }
        public float StrokeMiter { get { return strokeMiter; } set { if (value >= 0) strokeMiter = value; } }
        public float TextSize { get { return textSize; } set { if (value > 0) textSize = value; } }
        public Align TextAlign { get { return textAlign; } set { textAlign = value ?? Align.Left; } }

        public Shader Shader { get { return shader; } }
        public Shader SetShader(Shader s) { shader = s; return s; }
        public Xfermode SetXfermode(Xfermode x) { xfermode = x; return x; }
        public ColorFilter SetColorFilter(ColorFilter f) { colorFilter = f; return f; }
        public Typeface Typeface { get { return typeface; } }
        public Typeface SetTypeface(Typeface t) { typeface = t; return t; }

        public void SetShadowLayer(float radius, float dx, float dy, Color shadowColor) { SetShadowLayer(radius, dx, dy, shadowColor.ToArgb()); }
        public void SetShadowLayer(float radius, float dx, float dy, int shadowColor)
        {
            shadowRadius = radius; shadowDx = dx; shadowDy = dy; this.shadowColor = shadowColor;
        }

        // ---- text measuring ----
        internal SKFont ToSKFont()
        {
            SKFont f = new SKFont((typeface ?? Typeface.Default).Sk, textSize);
            f.Edging = AntiAlias ? SKFontEdging.Antialias : SKFontEdging.Alias;
            f.Subpixel = true;
            return f;
        }

        public float MeasureText(string text) { return MeasureText(text, 0, text == null ? 0 : text.Length); }
        public float MeasureText(string text, int start, int end)
        {
            // Null text or an end before start gives 0 here. Android's measureText throws
            // IllegalArgumentException for null text and IndexOutOfBoundsException for a reversed
            // range.
            if (string.IsNullOrEmpty(text) || end <= start) return 0;
            using (SKFont f = ToSKFont()) return f.MeasureText(text.Substring(start, end - start));
        }

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            // Null text or a reversed range empties the bounds here, where Android throws.
            if (string.IsNullOrEmpty(text) || end <= start) { bounds.Set(0, 0, 0, 0); return; }
            using (SKFont f = ToSKFont())
            {
                f.MeasureText(text.Substring(start, end - start), out SKRect r);
                bounds.Set((int)Math.Floor(r.Left), (int)Math.Floor(r.Top), (int)Math.Ceiling(r.Right), (int)Math.Ceiling(r.Bottom));
            }
        }

        internal static void FontMetricsOf(Paint p, out float ascent, out float descent, out float top, out float bottom)
        {
            using (SKFont f = p.ToSKFont())
            {
                SKFontMetrics m = f.Metrics;
                ascent = m.Ascent; descent = m.Descent; top = m.Top; bottom = m.Bottom;
            }
        }


        // ---- hand-on to SkiaSharp ----
        internal SKSamplingOptions Sampling { get { return FilterBitmap ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None) : SKSamplingOptions.Default; } }

        /// <summary>A SkiaSharp paint with this paint's state. The caller disposes it.</summary>
        internal SKPaint ToSKPaint()
        {
            SKPaint p = new SKPaint();
            p.IsAntialias = AntiAlias;
            p.IsDither = Dither;
            p.Color = new SKColor((uint)color);
            p.Style = style.Sk;
            p.StrokeWidth = strokeWidth;
            p.StrokeCap = cap.Sk;
            p.StrokeJoin = join.Sk;
            p.StrokeMiter = strokeMiter;
            if (xfermode is PorterDuffXfermode pd) p.BlendMode = pd.Mode.Sk;
            if (shader != null) p.Shader = shader.ToSKShader(this);
            if (colorFilter != null) p.ColorFilter = colorFilter.ToSKColorFilter();
            if (shadowRadius > 0)
            {
                float sigma = shadowRadius * 0.57735f + 0.5f;
                SKColor sc = new SKColor((uint)shadowColor);
                p.ImageFilter = SKImageFilter.CreateDropShadow(shadowDx, shadowDy, sigma, sigma, sc);
            }
            return p;
        }
    }

    /// <summary>Plain base of transfer modes.</summary>
    public class Xfermode : Java.Lang.Object { }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode) { Mode = mode ?? PorterDuff.Mode.SrcOver; }
        internal PorterDuff.Mode Mode { get; }
    }

    public class PorterDuff : Java.Lang.Object
    {
        /// <summary>
        /// Only nine of Android's PorterDuff modes exist here. DST_IN, SRC_OUT, XOR, SCREEN and the
        /// rest are absent.
        /// </summary>
        public sealed class Mode : Java.Lang.Object
        {
            internal readonly SKBlendMode Sk; private readonly string name;
            private Mode(SKBlendMode s, string n) { Sk = s; name = n; }
            public static readonly Mode Clear = new Mode(SKBlendMode.Clear, "CLEAR");
            public static readonly Mode Src = new Mode(SKBlendMode.Src, "SRC");
            public static readonly Mode Dst = new Mode(SKBlendMode.Dst, "DST");
            public static readonly Mode SrcOver = new Mode(SKBlendMode.SrcOver, "SRC_OVER");
            public static readonly Mode DstOver = new Mode(SKBlendMode.DstOver, "DST_OVER");
            public static readonly Mode SrcIn = new Mode(SKBlendMode.SrcIn, "SRC_IN");
            public static readonly Mode DstOut = new Mode(SKBlendMode.DstOut, "DST_OUT");
            public static readonly Mode SrcAtop = new Mode(SKBlendMode.SrcATop, "SRC_ATOP");
            public static readonly Mode Multiply = new Mode(SKBlendMode.Modulate, "MULTIPLY");
            public override string ToString() { return name; }
        }
    }

    public class Region : Java.Lang.Object
    {
        /// <summary>
        /// Only INTERSECT and REPLACE exist here, where Android also has DIFFERENCE, UNION, XOR and
        /// REVERSE_DIFFERENCE. These values carry just a name, with no Skia operation behind them.
        /// </summary>
        public sealed class Op : Java.Lang.Object
        {
            private readonly string name;
            private Op(string n) { name = n; }
            public static readonly Op Intersect = new Op("INTERSECT");
            public static readonly Op Replace = new Op("REPLACE");
            public override string ToString() { return name; }
        }
    }
}
