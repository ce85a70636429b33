/*
 * Plain view that fills its whole area with a horizontal linear gradient, from StartColor at the
 * left edge to EndColor at the right. The shader is rebuilt when either color actually changes and
 * when the view's size changes, because the gradient's end point is tied to Width.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace com.digitalruby.youdoodle
{
    public class ColorPickerGradientView : Android.Views.View
    {
        private Android.Graphics.Color startColor;
        private Android.Graphics.Color endColor;
        private readonly Paint gradientPaint = new Paint();

        private void Initialize()
        {
            // Src mode makes the rectangle replace the pixels beneath it instead of blending, so
            // semi-transparent colors appear exactly as given.
            gradientPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Src));
        }
        private void UpdateShader()
        {
            // Clamp extends the edge colors past the gradient span. Before layout Width is 0, so
            // the gradient has zero length until OnSizeChanged rebuilds it with the real width.
            Shader shader = new LinearGradient(0.0f, 0.0f, Width, 0.0f, startColor, endColor, Shader.TileMode.Clamp);
            this.gradientPaint.SetShader(shader);
            this.Invalidate();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateShader();
        }

        protected override void OnDraw(Canvas canvas)
        {
            canvas.DrawRect(0.0f, 0.0f, Width, Height, gradientPaint);
        }

        public ColorPickerGradientView(Context context) : base(context)
        {
            Initialize();
        }
        public ColorPickerGradientView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        public ColorPickerGradientView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public Android.Graphics.Color StartColor
        {
            get
            {
                return startColor;
            }
            set
            {
                // Equal values are skipped, so setting the same color does not rebuild the shader
                // or redraw the view.
                if (startColor != value)
                {
                    this.startColor = value;
                    UpdateShader();
                }
            }
        }
        public Android.Graphics.Color EndColor
        {
            get
            {
                return endColor;
            }
            set
            {
                if (endColor != value)
                {
                    this.endColor = value;
                    UpdateShader();
                }
            }
        }
    }
}
