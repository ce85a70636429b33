/*
 * Draws a block of text inside a custom view, with an optional filled background, a rounded
 * border, a drop shadow and a stroked outline. Each public property pushes its value into the
 * matching Paint objects and invalidates the view only when the value actually changes. OnDraw
 * clips to the view's bounds and then draws the background, the border and the text in that order.
 * Text is drawn in up to three passes (shadow, fill, then outline), and each pass can use a
 * StaticLayout for left, right or center alignment, per-character spacing for justify, or one
 * glyph per angle for circle modes. CopyPropertiesTo clones the visual state onto another
 * instance, and the Burning flag from IBurnable hides the preview border.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;
using TextAlignment = DigitalRubyShared.YouDoodle.TextAlignment;

namespace com.digitalruby.youdoodle
{
    public class CustomTextView : View, IBurnable
    {
        /// <summary>
        /// CopyPropertiesTo assigns this same value to the target view.
        /// </summary>
        public CustomTextViewSettings Settings;
        /// <summary>
        /// Used only for the preview border in OnDraw; it is kept apart from BorderPaint so the
        /// user's border settings are never changed.
        /// </summary>
        private readonly Paint borderPaint = new Paint(PaintFlags.AntiAlias);
        private Typeface typeface = Typeface.Default;
        /// <summary>
        /// Derived from textAlignment by the TextAlignment setter; it is never set on its own.
        /// </summary>
        private Layout.Alignment layoutAlignment;
        private TextAlignment textAlignment;
        private string text;
        private float textSize = 20.0f;
        private float outlineSize;
        private Color shadowColor;
        private float shadowRadius;
        private float shadowOffsetX;
        private float shadowOffsetY;
        private float borderCornerRadius;
        private float borderWidth;
        /// <summary>
        /// Reused across draws and cleared with Reset before each rebuild in DrawBackground.
        /// </summary>
        private readonly Path borderClip = new Path();

        /// <summary>
        /// The paints are created before the Text, TextSizePx and TextAlignment setters run,
        /// because those setters write into the paints. BackgroundPaint and BorderPaint start white
        /// with no shader, so no background or border is drawn until a caller gives them a shader,
        /// since DrawBackground and HasBorder both require one.
        /// </summary>
        private void Initialize(IAttributeSet attrs)
        {
            borderPaint.SetStyle(Paint.Style.Stroke);
            TextPaint = new TextPaint(PaintFlags.AntiAlias);
            ShadowPaint = new TextPaint(PaintFlags.AntiAlias);
            BackgroundPaint = new Paint(PaintFlags.AntiAlias) { Color = Color.White };
            BorderPaint = new Paint(PaintFlags.AntiAlias) { Color = Color.White };
            BorderPaint.SetStyle(Paint.Style.Stroke);
            TextOutlinePaint = new TextPaint(PaintFlags.AntiAlias);
            TextOutlinePaint.SetStyle(Paint.Style.Stroke);
            TextOutlinePaint.StrokeCap = (Paint.Cap.Round);
            TextOutlinePaint.StrokeJoin = (Paint.Join.Miter);
            TextOutlinePaint.StrokeMiter = 2.0f;
            Settings = new CustomTextViewSettings();
            Text = Resources.GetString(Resource.String.default_custom_text);
            TextSizePx = UIUtility.PointsToPixels(20.0f);
            TextAlignment = TextAlignment.Center;
        }

        /// <summary>
        /// Draws only when the background paint is visible and has a shader. With a border, the
        /// fill is clipped to the border's rounded rectangle so it does not spill past the rounded
        /// corners.
        /// </summary>
        private void DrawBackground(Canvas canvas)
        {
            if (BackgroundPaint.Alpha > 0 && BackgroundPaint.Shader != null)
            {
                if (HasBorder)
                {
                    canvas.Save();
                    borderClip.Reset();
                    // A stroke is centered on its path, so insetting by half the width keeps the
                    // whole stroke inside the view; for example, a 4 px border on a 100 px wide
                    // view gives a rectangle from 2 to 98.
                    float halfBorderWidth = BorderWidthPx * 0.5f;
                    try
                    {
                        borderClip.AddRoundRect(halfBorderWidth, halfBorderWidth, Width - halfBorderWidth, Height - halfBorderWidth,
                            borderCornerRadius, borderCornerRadius, Path.Direction.Cw);
                        // If building or applying the clip throws, the exception is swallowed and
                        // the background is drawn unclipped. Restore still runs because HasBorder
                        // is checked again below.
                        canvas.ClipPath(borderClip);
                    }
                    catch { }
                }

                canvas.DrawRect(0.0f, 0.0f, Width, Height, BackgroundPaint);

                // Save and Restore are paired by checking HasBorder twice, so the border paint
                // must not change between the two checks.
                if (HasBorder)
                {
                    canvas.Restore();
                }
            }
        }

        /// <summary>
        /// Draws the stroked rounded border inset by half its width; if the rounded-rectangle call
        /// throws, a plain rectangle over the full bounds is drawn instead.
        /// </summary>
        private void DrawBorder(Canvas canvas)
        {
            if (HasBorder)
            {
                float halfBorderWidth = BorderWidthPx * 0.5f;
                try
                {
                    canvas.DrawRoundRect(halfBorderWidth, halfBorderWidth, Width - halfBorderWidth, Height - halfBorderWidth,
                        borderCornerRadius, borderCornerRadius, BorderPaint);
                }
                catch { canvas.DrawRect(0.0f, 0.0f, Width, Height, BorderPaint); }
            }
        }

        /// <summary>
        /// Justifies one line by spreading the unused width evenly into the gaps after each
        /// character. For example, with width 200, a measured width of 180 and 11 characters,
        /// spacePerChar is 20/10 = 2 px. A leading two-space indent is drawn first and removed
        /// before spacing. Characters are measured and drawn one at a time.
        /// </summary>
        private void DrawScaledText(Canvas canvas, TextPaint paint, int width, int lineStart, int lineY, string line, float lineWidth)
        {
            float x = 0.0f;

            if (IsFirstLineOfParagraph(lineStart, line))
            {
                canvas.DrawText("  ", x, lineY, paint);
                float measureWidth = Android.Text.Layout.GetDesiredWidth("  ", paint);
                x += measureWidth;
                line = line.Substring(2);
            }

            float spaceRemaining = width - lineWidth;
            // For a one-character line this divides by zero in floating point; the result only
            // shifts x after the last character, so nothing visible changes.
            float spacePerChar = spaceRemaining / (line.Length - 1);

            for (int i = 0; i < line.Length; i++)
            {
                string c = line.Substring(i, 1);
                float charWidth = Android.Text.Layout.GetDesiredWidth(c, paint);

                canvas.DrawText(c, x, lineY, paint);
                x += charWidth + spacePerChar;
            }
        }

        /// <summary>
        /// Decides from the line text alone: the line must be longer than 3 characters and start
        /// with two spaces. The length check means at least two characters remain after
        /// DrawScaledText removes the indent.
        /// </summary>
        private bool IsFirstLineOfParagraph(int lineStart, string line)
        {
            return (line.Length > 3 && line[0] == ' ' && line[1] == ' ');
        }

        /// <summary>
        /// Lines ending in a newline, and empty lines, are drawn as they are; every other line is
        /// stretched, including the text's last line when it has no trailing newline.
        /// </summary>
        private bool NeedScale(string line)
        {
            return (line.Length > 0 ? line[line.Length - 1] != '\n' : false);
        }

        /// <summary>
        /// The StaticLayout supplies only the line breaks; each line is then drawn from x = 0.
        /// Baselines start at one text height and advance by the ceiling of the text size; for
        /// example, 20.4 px gives baselines at 21, 42 and 63.
        /// </summary>
        private void DrawTextJustify(Canvas canvas, TextPaint paint, StaticLayout layout, int width)
        {
            int lineY = (int)Math.Ceiling((double)TextSizePx);

            for (int i = 0; i < layout.LineCount; i++)
            {
                int lineStart = layout.GetLineStart(i);
                int lineEnd = layout.GetLineEnd(i);
                string lineText = text.Substring(lineStart, lineEnd - lineStart);
                float realLineWidth = Android.Text.Layout.GetDesiredWidth(text, lineStart, lineEnd, paint);

                if (NeedScale(lineText))
                {
                    DrawScaledText(canvas, paint, width, lineStart, lineY, lineText, realLineWidth);
                }
                else
                {
                    canvas.DrawText(lineText, 0, lineY, paint);
                }

                lineY += (int)Math.Ceiling((double)TextSizePx);
            }
        }

        /// <summary>
        /// Places each character on a circle around the view's center, with every glyph rotated to
        /// follow the curve. The radius is half the smaller inner dimension minus the tallest
        /// glyph's height, so glyphs stay inside the view. Clockwise starts at the top (-π/2, since
        /// y grows downward); reverse starts at the left (π) and goes counterclockwise. The step is
        /// 2π/(n+1), so one slot stays empty: 5 letters sit 60° apart at -90°, -30°, 30°, 90° and
        /// 150°.
        /// </summary>
        private void DrawTextCircle(Canvas canvas, TextPaint paint, int width, int height, bool clockwise)
        {
            int charWidthFull = 0;
            int charHeightFull = 0;
            int numberOfLetters = text.Length;

            // find max width and height of each character
            for (int i = 0; i < text.Length; i++)
            {
                Rect rect = new Rect();
                paint.GetTextBounds(text, i, i + 1, rect);
                charWidthFull = Math.Max(charWidthFull, rect.Width());
                charHeightFull = Math.Max(charHeightFull, rect.Height());
            }

            float radius = Math.Min(width, height) * 0.5f;
            radius -= charHeightFull;
            // The center uses the full view size, not the padded inner box; in circle modes
            // DrawText does not translate the canvas first.
            float centerx = Width * 0.5f;
            float centery = Height * 0.5f;
            // Halved so each glyph is drawn offset by half the maximum glyph width and height
            // inside its rotated frame.
            charWidthFull /= 2;
            charHeightFull /= 2;
            float twoPi = MathHelpers.PI * 2.0f;
            float radStart = (clockwise ? -MathHelpers.PI * 0.5f : MathHelpers.PI);
            float radRotationDelta = (clockwise ? 94.50f * MathHelpers.Deg2Rad : -85.50f * MathHelpers.Deg2Rad);
            float radInc = twoPi / (numberOfLetters + 1);
            radInc *= (clockwise ? 1.0f : -1.0f);
            float x, y;

            for (int i = 0; i < text.Length; i++)
            {
                x = centerx + (radius * (float)Math.Cos(radStart));
                y = centery + (radius * (float)Math.Sin(radStart));
                canvas.Save();
                canvas.Translate(x, y);
                // Each glyph is turned by its position angle plus a fixed offset that depends on
                // direction.
                canvas.Rotate(MathHelpers.Rad2Deg * (radStart + radRotationDelta), 0.0f, 0.0f);
                canvas.DrawText(text, i, i + 1, charWidthFull, charHeightFull, paint);
                canvas.Restore();
                radStart += radInc;
            }
        }

        /// <summary>
        /// Computes an inner box by removing padding, the border on both sides and the larger of
        /// outline size and shadow radius. For example, with Width 300, padding 10 on each side,
        /// border 4, outline 3 and shadow radius 5: left = 10 + 4 + 5 = 19 and width = 300 - 20 - 8
        /// - 5 = 267. The text is then drawn in up to three passes, shadow below, fill, then
        /// outline on top.
        /// </summary>
        private void DrawText(Canvas canvas)
        {
            float shadowOrOutlineWidth = Math.Max(outlineSize, shadowRadius);
            float left = PaddingLeft + BorderWidthPx + shadowOrOutlineWidth,
                top = PaddingTop + BorderWidthPx + shadowOrOutlineWidth;
            int width = Width - PaddingLeft - PaddingRight - (int)BorderWidthPx - (int)BorderWidthPx - (int)shadowOrOutlineWidth,
                height = Height - PaddingTop - PaddingBottom - (int)BorderWidthPx - (int)BorderWidthPx - (int)shadowOrOutlineWidth;
            // This layout serves the fill pass; the shadow and outline passes build their own
            // layouts with their own paints, so their line breaks follow those paints' metrics.
            StaticLayout layout = new StaticLayout(Text, TextPaint, width, layoutAlignment, 1.0f, 0.0f, false);
            canvas.Save();

            // special case for circle and reverse circle alignment
            if (textAlignment != TextAlignment.Circle && textAlignment != TextAlignment.ReverseCircle)
            {
                int heightText = layout.Height;

                // to prevent chop, we can't let the text exceed the bounds of this custom text view
                if (heightText > height)
                {
                    // text is too tall, if it is more than available height, push as high as possible,
                    // otherwise center it
                    if (heightText > Height)
                    {
                        top = 0.0f;
                    }
                    else
                    {
                        top = (Height - heightText) / 2;
                    }
                }
                else
                {
                    // text is not too tall, center it
                    int diff = height - layout.Height;
                    if (diff > 0)
                    {
                        top += diff / 2;
                    }
                }

                canvas.Translate(left, top);
            }

            // draw shadow, if any
            if (ShadowRadius != 0.0f)
            {
                StaticLayout layoutShadow = new StaticLayout(Text, ShadowPaint, width, layoutAlignment, 1.0f, 0.0f, false);
                if (textAlignment == TextAlignment.Circle)
                {
                    DrawTextCircle(canvas, ShadowPaint, width, height, true);
                }
                else if (textAlignment == TextAlignment.ReverseCircle)
                {
                    DrawTextCircle(canvas, ShadowPaint, width, height, false);
                }
                else if (textAlignment == TextAlignment.Justify)
                {
                    DrawTextJustify(canvas, ShadowPaint, layoutShadow, width);
                }
                else
                {
                    layoutShadow.Draw(canvas);
                }
            }

            // draw text
            if (textAlignment == TextAlignment.Circle)
            {
                DrawTextCircle(canvas, TextPaint, width, height, true);
            }
            else if (textAlignment == TextAlignment.ReverseCircle)
            {
                DrawTextCircle(canvas, TextPaint, width, height, false);
            }
            else if (textAlignment == TextAlignment.Justify)
            {
                DrawTextJustify(canvas, TextPaint, layout, width);
            }
            else
            {
                layout.Draw(canvas);
            }

            // draw text outline, if any
            if (outlineSize > 0.0f)
            {
                StaticLayout layoutOutline = new StaticLayout(Text, TextOutlinePaint, width, layoutAlignment, 1.0f, 0.0f, false);
                if (textAlignment == TextAlignment.Circle)
                {
                    DrawTextCircle(canvas, TextOutlinePaint, width, height, true);
                }
                else if (textAlignment == TextAlignment.ReverseCircle)
                {
                    DrawTextCircle(canvas, TextOutlinePaint, width, height, false);
                }
                else if (textAlignment == TextAlignment.Justify)
                {
                    DrawTextJustify(canvas, TextOutlinePaint, layoutOutline, width);
                }
                else
                {
                    layoutOutline.Draw(canvas);
                }
            }

            // Undoes the translation applied above, so OnDraw's own Restore gets the canvas back
            // in the state it saved.
            canvas.Restore();
        }

        /// <summary>
        /// Clipping to the bounds keeps the border stroke and any rotated circle glyphs from
        /// drawing outside the view.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            canvas.Save();
            canvas.ClipRect(0f, 0f, Width, Height, Region.Op.Intersect);
            DrawBackground(canvas);
            DrawBorder(canvas);
            DrawText(canvas);

            // The preview border is a 3-point black line over a 5-point white one. It is skipped
            // while Burning is true, so it never appears in burned output.
            if (!Burning && DrawPreviewBorder)
            {
                borderPaint.Color = Color.White;
                borderPaint.StrokeWidth = UIUtility.PointsToPixels(5.0f);
                canvas.DrawRect(new Rect(0, 0, Width, Height), borderPaint);
                borderPaint.Color = Android.Graphics.Color.Black;
                borderPaint.StrokeWidth = UIUtility.PointsToPixels(3.0f);
                canvas.DrawRect(new Rect(0, 0, Width, Height), borderPaint);
            }

            canvas.Restore();
        }

        public CustomTextView(Context context)
            : base(context)
        {
            Initialize(null);
        }

        public CustomTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(attrs);
        }

        public CustomTextView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(attrs);
        }

        /// <summary>
        /// Used by the Android runtime when it wraps an existing Java object; it initializes the
        /// same way as the other constructors.
        /// </summary>
        public CustomTextView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize(null);
        }

        /// <summary>
        /// Copy properties to another view
        /// </summary>
        /// <param name="t">View to copy properties to</param>
        public void CopyPropertiesTo(CustomTextView t)
        {
            // Paint.Set copies every attribute of the source paint, including typeface, size,
            // stroke and shadow layer. The property setters below then bring the target's backing
            // fields into line with those copied paints.
            t.Typeface = Typeface;
            t.TextPaint.Set(TextPaint);
            t.TextOutlinePaint.Set(TextOutlinePaint);
            t.BackgroundPaint.Set(BackgroundPaint);
            t.BorderPaint.Set(BorderPaint);
            t.Text = Text;
            t.TextSizePx = TextSizePx;
            t.OutlineSizePx = OutlineSizePx;
            t.ShadowPaint.Set(ShadowPaint);
            t.ShadowColor = ShadowColor;
            t.ShadowRadius = ShadowRadius;
            t.ShadowOffsetX = ShadowOffsetX;
            t.ShadowOffsetY = ShadowOffsetY;
            t.BorderWidthPx = BorderWidthPx;
            t.BorderCornerRadiusPx = BorderCornerRadiusPx;
            t.TextAlignment = TextAlignment;
            t.Settings = Settings;
            // Needed because Paint.Set does not invalidate, and each setter skips invalidation
            // when the value is already equal.
            t.Invalidate();
        }

        /// <summary>
        /// Typeface to use
        /// </summary>
        public Typeface Typeface
        {
            get { return typeface; }
            set
            {
                // Compares by reference and applies the typeface to all three text paints, so the
                // shadow and outline keep the same shape as the fill.
                if (value != typeface)
                {
                    typeface = value;
                    TextPaint.SetTypeface(typeface);
                    TextOutlinePaint.SetTypeface(typeface);
                    ShadowPaint.SetTypeface(typeface);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Text alignment
        /// </summary>
        public TextAlignment TextAlignment
        {
            get { return textAlignment; }
            set
            {
                // Left maps to AlignNormal and Right to AlignOpposite. Every other value (center,
                // justify and both circle modes) maps to AlignCenter; for justify that only
                // affects line breaking, because DrawTextJustify draws from x = 0.
                if (value != textAlignment)
                {
                    textAlignment = value;
                    if (value == TextAlignment.Left)
                    {
                        layoutAlignment = Android.Text.Layout.Alignment.AlignNormal;
                    }
                    else if (value == TextAlignment.Right)
                    {
                        layoutAlignment = Android.Text.Layout.Alignment.AlignOpposite;
                    }
                    else
                    {
                        layoutAlignment = Android.Text.Layout.Alignment.AlignCenter;
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Text to use
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                if (value != text)
                {
                    // Stored in NFKC form, so compatibility characters are decomposed, for example
                    // a ligature becomes its separate letters. The comparison above uses the raw
                    // value, and a null value throws when Normalize is called on it.
                    text = value.Normalize(NormalizationForm.FormKC);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Text size, setting this updates the text, outline and shadow paints
        /// </summary>
        public float TextSizePx
        {
            get
            {
                return textSize;
            }
            set
            {
                if (value != textSize)
                {
                    textSize = value;
                    // One size is kept across the fill, shadow and outline paints so the three
                    // passes line up glyph for glyph.
                    TextPaint.TextSize = ShadowPaint.TextSize = TextOutlinePaint.TextSize = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Text outline size
        /// </summary>
        public float OutlineSizePx
        {
            get
            {
                return outlineSize;
            }
            set
            {
                if (value != outlineSize)
                {
                    outlineSize = value;
                    // The outline is a stroke centered on each glyph edge, so half of this width
                    // falls outside the glyphs; DrawText reserves the full value as margin.
                    TextOutlinePaint.StrokeWidth = outlineSize;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Shadow color
        /// </summary>
        public Color ShadowColor
        {
            get
            {
                return shadowColor;
            }
            set
            {
                if (value != shadowColor)
                {
                    shadowColor = value;
                    // Each shadow setter reapplies the complete shadow layer from all four current
                    // values, so setting them in any order ends in the same state.
                    ShadowPaint.SetShadowLayer(shadowRadius, shadowOffsetX, shadowOffsetY, shadowColor);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Shadow radius
        /// </summary>
        public float ShadowRadius
        {
            get
            {
                return shadowRadius;
            }
            set
            {
                if (value != shadowRadius)
                {
                    shadowRadius = value;
                    ShadowPaint.SetShadowLayer(shadowRadius, shadowOffsetX, shadowOffsetY, shadowColor);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Shadow offset x
        /// </summary>
        public float ShadowOffsetX
        {
            get
            {
                return shadowOffsetX;
            }
            set
            {
                if (value != shadowOffsetX)
                {
                    shadowOffsetX = value;
                    ShadowPaint.SetShadowLayer(shadowRadius, shadowOffsetX, shadowOffsetY, shadowColor);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Shadow offset y
        /// </summary>
        public float ShadowOffsetY
        {
            get
            {
                return shadowOffsetY;
            }
            set
            {
                if (value != shadowOffsetY)
                {
                    shadowOffsetY = value;
                    ShadowPaint.SetShadowLayer(shadowRadius, shadowOffsetX, shadowOffsetY, shadowColor);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Border width
        /// </summary>
        public float BorderWidthPx
        {
            get
            {
                return borderWidth;
            }
            set
            {
                if (value != borderWidth)
                {
                    borderWidth = value;
                    // Also counted twice per axis in DrawText's inner box and used as the inset
                    // for the border and clip rectangles.
                    BorderPaint.StrokeWidth = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Border corner radius
        /// </summary>
        public float BorderCornerRadiusPx
        {
            get
            {
                return borderCornerRadius;
            }
            set
            {
                if (value != borderCornerRadius)
                {
                    borderCornerRadius = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// True if burning, false otherwise
        /// </summary>
        public bool Burning { get; set; }

        /// <summary>
        /// Text paint
        /// </summary>
        public TextPaint TextPaint { get; private set; }

        /// <summary>
        /// Text outline paint
        /// </summary>
        public TextPaint TextOutlinePaint { get; private set; }

        /// <summary>
        /// Shadow paint
        /// </summary>
        public TextPaint ShadowPaint { get; private set; }

        /// <summary>
        /// Background paint
        /// </summary>
        public Paint BackgroundPaint { get; private set; }

        /// <summary>
        /// Border paint
        /// </summary>
        public Paint BorderPaint { get; private set; }

        /// <summary>
        /// Whether there is a border or not
        /// </summary>
        public bool HasBorder
        {
            get
            {
                // A border counts only when the paint is visible and has a shader; a plain color
                // with no shader reports no border, and the background is then drawn unclipped.
                return (BorderPaint.Alpha > 0 && BorderPaint.Shader != null);
            }
        }

        /// <summary>
        /// Whether the preview border should be drawn - for internal use only
        /// </summary>
        public bool DrawPreviewBorder { get; set; }
    }

}
