/*
 * Draws a circle centred in the view as a brush preview. The circle is filled with a colour or a
 * bitmap shader and can have outer and inner stroke rings; when a mask is set, the scaled alpha
 * mask is drawn in place of the circle. When MaxRadius does not fit the view, every radius is
 * scaled down in proportion, so the largest radius fills the view. Each property setter calls
 * Invalidate only when the value actually changes.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using com.digitalruby.youdoodle;

namespace com.digitalruby.youdoodle
{
    public class CircleView : View
    {
        private float radius = 4.0f;
        private float maxRadius = 300.0f;
        private float strokeWidth = 2.0f;
        /// <summary>
        /// A single paint is reused for every pass, so each pass sets its own shader, colour, alpha
        /// and style before drawing.
        /// </summary>
        private readonly Paint circlePaint = new Paint(PaintFlags.AntiAlias);
        private Color fillColor = Color.White;
        private Color strokeColorOuter = Color.Black;
        private Color strokeColorInner = Color.Transparent;
        private BitmapShader fillShader;
        private Bitmap mask;
        private byte opacity = 255;

        private void Initialize()
        {
            // OnDraw assigns strokeWidth to the paint before any stroke pass, so this initial
            // value only applies until the first ring is drawn.
            circlePaint.StrokeWidth = UIUtility.PointsToPixels(2.0f);
        }

        protected override void OnDraw(Canvas canvas)
        {
            float radiusToDraw = radius;
            // The preview is scaled so that MaxRadius maps to the largest circle that fits.
            // Example: in a 200x200 view where 2 points is 4 px, the limit is 98; with maxRadius
            // 300 and radius 150, the drawn radius is 150*98/300 = 49. A MaxRadius smaller than
            // the limit is never scaled up.
            float maxRadiusPixels = ((Math.Min(Width, Height) - UIUtility.PointsToPixels(2.0f)) * 0.5f);
            if (maxRadius > maxRadiusPixels)
            {
                radiusToDraw *= (maxRadiusPixels / maxRadius);
            }
            circlePaint.SetShader(fillShader);
            if (fillShader == null)
            {
                circlePaint.Color = fillColor;
            }
            else
            {
                // The shader supplies the colours here, and the white colour keeps the paint's
                // alpha at full before Opacity is applied.
                circlePaint.Color = Color.White;
            }
            if (mask == null)
            {
                // The fill pass is skipped when there is neither a shader nor a fill colour with
                // visible alpha.
                if (fillShader != null || fillColor.A != 0)
                {
                    circlePaint.SetStyle(Paint.Style.Fill);
                    circlePaint.Alpha = opacity;
                    canvas.DrawCircle(Width * 0.5f, Height * 0.5f, radiusToDraw, circlePaint);
                }
                if (strokeColorOuter.A != 0)
                {
                    circlePaint.SetShader(null);
                    circlePaint.Color = strokeColorOuter;
                    circlePaint.Alpha = opacity;
                    circlePaint.SetStyle(Paint.Style.Stroke);
                    circlePaint.StrokeWidth = strokeWidth;
                    canvas.DrawCircle(Width * 0.5f, Height * 0.5f, radiusToDraw, circlePaint);
                }
                if (strokeColorInner.A != 0)
                {
                    circlePaint.SetShader(null);
                    circlePaint.Color = strokeColorInner;
                    circlePaint.Alpha = opacity;
                    circlePaint.SetStyle(Paint.Style.Stroke);
                    circlePaint.StrokeWidth = strokeWidth;
                    // The inner ring sits one stroke width inside the outer ring and never goes
                    // below 1 px. Example: a radius of 10 with a stroke of 2 gives an inner radius
                    // of 8.
                    canvas.DrawCircle(Width * 0.5f, Height * 0.5f, Math.Max(1.0f, radiusToDraw - strokeWidth), circlePaint);
                }
            }
            else
            {
                // The mask branch draws no stroke rings. The alpha-only mask is painted with the
                // current colour or shader, so the mask's shape is tinted by the fill.
                circlePaint.Alpha = opacity;
                circlePaint.SetShader(fillShader);
                canvas.Save();
                // The canvas moves to the top-left corner of the circle's bounding square and is
                // then scaled so the mask fills that square. Example: radius 49 with a 100x100
                // mask gives a scale of 0.98. Save and Restore keep this transform from affecting
                // later drawing.
                float x = ((Width * 0.5f) - radiusToDraw);
                float y = ((Height * 0.5f) - radiusToDraw);
                canvas.Translate(x, y);
                canvas.Scale((radiusToDraw * 2.0f) / mask.Width, (radiusToDraw * 2.0f) / mask.Height);
                canvas.DrawBitmap(mask, 0, 0, circlePaint);
                canvas.Restore();
            }
        }

        public CircleView(Context context) : base(context)
        {
            Initialize();
        }

        public CircleView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CircleView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public float Radius
        {
            get { return radius; }
            set
            {
                if (radius != value)
                {
                    radius = value;
                    Invalidate();
                }
            }
        }

        public float MaxRadius
        {
            get { return maxRadius; }
            set
            {
                if (maxRadius != value)
                {
                    maxRadius = value;
                    Invalidate();
                }
            }
        }

        public Color FillColor
        {
            get { return fillColor; }
            set
            {
                if (fillColor != value)
                {
                    fillColor = value;
                    Invalidate();
                }
            }
        }

        public BitmapShader FillShader
        {
            get { return fillShader; }
            set
            {
                if (fillShader != value)
                {
                    fillShader = value;
                    Invalidate();
                }
            }
        }

        public float StrokeWidth
        {
            get { return strokeWidth; }
            set
            {
                if (strokeWidth != value)
                {
                    strokeWidth = value;
                    Invalidate();
                }
            }
        }

        public Color StrokeColorOuter
        {
            get { return strokeColorOuter; }
            set
            {
                if (strokeColorOuter != value)
                {
                    strokeColorOuter = value;
                    Invalidate();
                }
            }
        }

        public Color StrokeColorInner
        {
            get { return strokeColorInner; }
            set
            {
                if (strokeColorInner != value)
                {
                    strokeColorInner = value;
                    Invalidate();
                }
            }
        }

        public Bitmap Mask
        {
            get { return mask; }
            set
            {
                if (mask != value)
                {
                    // The stored bitmap is the ExtractAlpha copy, so the change check above
                    // compares against that copy and not against the caller's bitmap. Null clears
                    // the mask and returns drawing to the circle path.
                    value = value?.ExtractAlpha();
                    mask = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Used as the paint alpha in every pass, from 0 (invisible) to 255.
        /// </summary>
        public byte Opacity
        {
            get { return opacity; }
            set
            {
                if (value != opacity)
                {
                    opacity = value;
                    Invalidate();
                }
            }
        }
    }
}
