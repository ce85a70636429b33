/*
 * Draws a circular window onto the project, centered on a given point. The window is clipped to a
 * circle whose diameter is the view's width, filled black, and shifted so the point lands at its
 * center. The project is rendered into it, along with any buffered path from the draw canvas, and
 * a white ring is drawn around it. Because the view is non-opaque, the area outside the circle
 * stays see-through, and Clear wipes the whole view to transparent.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Util;
using Android.Views;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class AndroidPreviewView : TextureView
    {
        private readonly Path circlePath = new Path();
        private readonly Paint paint = new Paint();

        /// <summary>
        /// Shared by all three constructors. It sets up a 2 px white stroke paint for the outline
        /// ring.
        /// </summary>
        private void Initialize()
        {
            paint.StrokeWidth = 2.0f;
            paint.Color = Android.Graphics.Color.White;
            paint.SetStyle(Paint.Style.Stroke);
            SetOpaque(false);
        }

        public AndroidPreviewView(Context context) :
            base(context)
        {
            Initialize();
        }

        public AndroidPreviewView(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            Initialize();
        }

        public AndroidPreviewView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        public void UpdatePreview(float x, float y)
        {
            // Draws nothing until AndroidDrawManagerUI assigns a project view, or when the surface
            // cannot be locked.
            if (ProjectView == null)
            {
                return;
            }
            Canvas canvas = LockCanvas();
            if (canvas == null)
            {
                return;
            }
            canvas.Save();
            circlePath.Reset();
            // Assumes a square view, which AndroidDrawManagerUI sets, so half the width is both
            // the center and the radius.
            float radius = Width * 0.5f;
            circlePath.AddCircle(radius, radius, radius, Path.Direction.Cw);
            canvas.ClipPath(circlePath);
            // Src mode replaces the pixels inside the circle, which erases the previous frame.
            canvas.DrawColor(Android.Graphics.Color.Black, PorterDuff.Mode.Src);
            // Shifts the canvas so (x, y) maps to the circle's center. With a width of 200 the
            // radius is 100, so the point (500, 300) gives a translation of (-400, -200) and lands
            // at (100, 100).
            canvas.Translate(-(x - radius), -(y - radius));
            ProjectView.RenderTo(canvas, false);
            // When the draw canvas reports a buffered path, its path and paint are drawn inside
            // the same clip and offset, so they appear in the preview.
            if (ProjectView.DrawManager.Canvas.PathIsBuffered)
            {
                AndroidDrawCanvas c = ProjectView.DrawManager.Canvas as AndroidDrawCanvas;
                canvas.DrawPath(c.path, c.painter);
                canvas.Restore();
            }
            else
            {
                canvas.Restore();
            }
            // After Restore, the clip and translation are gone, so the ring is drawn in view
            // coordinates along the circle's edge.
            canvas.DrawPath(circlePath, paint);
            UnlockCanvasAndPost(canvas);
        }

        public void Clear()
        {
            Canvas c = LockCanvas();
            if (c == null)
            {
                return;
            }
            // Clear mode sets every pixel to transparent, whatever the color passed.
            c.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);
            UnlockCanvasAndPost(c);
        }

        public AndroidProjectView ProjectView { get; set; }
    }
}
