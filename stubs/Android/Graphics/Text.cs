// Stands in for Android.Text.TextPaint, Layout (+ Alignment), StaticLayout (word wrap within a width, drawn through Canvas) and TextChangedEventArgs.
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Text
{
    public class TextPaint : Paint
    {
        public TextPaint(PaintFlags flags) : base(flags) { }
    }

    public abstract class Layout : Java.Lang.Object
    {
        public sealed class Alignment : Java.Lang.Object
        {
            private readonly string name;
            private Alignment(string n) { name = n; }
            public static readonly Alignment AlignNormal = new Alignment("ALIGN_NORMAL");
            public static readonly Alignment AlignOpposite = new Alignment("ALIGN_OPPOSITE");
            public static readonly Alignment AlignCenter = new Alignment("ALIGN_CENTER");
            public override string ToString() { return name; }
        }

        private readonly string text;
        private readonly TextPaint paint;
        private readonly int width;
        private readonly Alignment align;
        private readonly List<int> starts = new List<int>();   // line i is text[starts[i], starts[i+1])
        private readonly List<float> widths = new List<float>(); // visible width of each line (trailing blanks left out)
        private readonly float ascent, descent, lineHeight;
        private readonly int topPad;

        protected Layout(string text, TextPaint paint, int width, Alignment align, float spacingMult, float spacingAdd, bool includePad)
        {
            // A null text counts as empty and a null alignment as AlignNormal. A negative width
            // becomes 0 in this stub, where Android's Layout throws an IllegalArgumentException.
            this.text = text ?? string.Empty; this.paint = paint; this.width = Math.Max(0, width); this.align = align ?? Alignment.AlignNormal;
            Android.Graphics.Paint.FontMetricsOf(paint, out ascent, out descent, out float top, out float bottom);
            // With includePad, this stub makes every line as tall as the font's top to bottom.
            // Android stretches only the first line up to top and the last line down to bottom,
            // and keeps ascent and descent for the lines between.
            float a = includePad ? top : ascent, d = includePad ? bottom : descent;
            lineHeight = (d - a) * spacingMult + spacingAdd;
            topPad = includePad ? (int)Math.Round(ascent - top) : 0;
            BreakLines();
        }

        private float Measure(int start, int end)
        {
            while (end > start && char.IsWhiteSpace(text[end - 1])) end--;
            return end > start ? paint.MeasureText(text, start, end) : 0f;
        }

        private void BreakLines()
        {
            int n = text.Length, pos = 0;
            do
            {
                int paraEnd = text.IndexOf('\n', pos);
                paraEnd = paraEnd < 0 ? n : paraEnd + 1;
                int lineStart = pos;
                while (true)
                {
                    // longest run from lineStart that fits: prefer a break after a space
                    int end = lineStart, lastBreak = -1;
                    while (end < paraEnd)
                    {
                        int next = end + 1;
                        if (!char.IsWhiteSpace(text[end]) && Measure(lineStart, next) > width && end > lineStart) break;
                        if (char.IsWhiteSpace(text[end])) lastBreak = next;
                        end = next;
                    }
                    if (end < paraEnd && lastBreak > lineStart) end = lastBreak;
                    starts.Add(lineStart);
                    widths.Add(Measure(lineStart, end));
                    lineStart = end;
                    if (lineStart >= paraEnd) break;
                }
                pos = paraEnd;
            } while (pos < n);
            if (n > 0 && text[n - 1] == '\n') { starts.Add(n); widths.Add(0); }
            if (starts.Count == 0) { starts.Add(0); widths.Add(0); }
        }

        public int LineCount { get { return starts.Count; } }
        public int Height { get { return (int)Math.Ceiling(lineHeight * starts.Count); } }
        public int GetLineStart(int line) { return line >= starts.Count ? text.Length : starts[line]; }
        public int GetLineEnd(int line) { return line + 1 >= starts.Count ? text.Length : starts[line + 1]; }
        public int GetLineTop(int line) { return (int)Math.Round(lineHeight * line); }
        public int GetLineBaseline(int line) { return GetLineTop(line) + topPad - (int)Math.Floor(ascent); }
        public float GetLineLeft(int line)
        {
            if (align == Alignment.AlignOpposite) return width - widths[line];
            if (align == Alignment.AlignCenter) return (width - widths[line]) / 2f;
            return 0f;
        }

        public void Draw(Canvas canvas)
        {
            Paint.Align saved = paint.TextAlign;
            paint.TextAlign = Android.Graphics.Paint.Align.Left;
            try
            {
                for (int i = 0; i < starts.Count; i++)
                {
                    int s = GetLineStart(i), e = GetLineEnd(i);
                    while (e > s && (text[e - 1] == '\n' || text[e - 1] == '\r')) e--;
                    if (e > s) canvas.DrawText(text, s, e, GetLineLeft(i), GetLineBaseline(i), paint);
                }
            }
            finally { paint.TextAlign = saved; }
        }

        /// <summary>The width the text needs on one line per paragraph (widest paragraph).</summary>
        public static float GetDesiredWidth(string source, TextPaint paint) { return GetDesiredWidth(source, 0, source == null ? 0 : source.Length, paint); }
        public static float GetDesiredWidth(string source, int start, int end, TextPaint paint)
        {
            float max = 0f;
            int pos = start;
            while (pos < end)
            {
                int nl = source.IndexOf('\n', pos, end - pos);
                int pe = nl < 0 ? end : nl;
                max = Math.Max(max, paint.MeasureText(source, pos, pe));
                pos = pe + 1;
            }
            return max;
        }
    }

    public class StaticLayout : Layout
    {
        public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingMult, float spacingAdd, bool includePad)
            : base(source, paint, width, align, spacingMult, spacingAdd, includePad) { }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount;
        }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Text.Format { internal static class Namespace { } }
