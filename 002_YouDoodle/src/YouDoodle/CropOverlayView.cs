/*
 * Draws a crop rectangle over an image and darkens everything outside it. A single pan gesture
 * either moves the whole rectangle or drags one of its eight handles. When a pan begins,
 * CheckForPanResize tests the start point against the corners and edge midpoints and stores which
 * one was hit. Each movement step then scales the deltas by that handle's row of
 * panResizeEdgeAmounts, or offsets the whole rectangle when no handle was hit. Invalidate is
 * overridden to rebuild both paths from cropRect and the view size before every redraw.
 */
using System;
using DigitalRubyShared;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Color = Android.Graphics.Color;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// View overlay for cropping images
    /// </summary>
    public class CropOverlayView : View
    {
        /// <summary>
        /// Holds four factors per grid position in left, top, right, bottom order, with rows
        /// running across a 3x3 grid from top-left to bottom-right; a factor of 1 makes that edge
        /// follow the pan delta. The all-zero centre row is never selected.
        /// </summary>
        private static readonly float[] panResizeEdgeAmounts = new float[] {
            /* left, top, right, bottom */
            1.0f, 1.0f, 0.0f, 0.0f,
            0.0f, 1.0f, 0.0f, 0.0f,
            0.0f, 1.0f, 1.0f, 0.0f,
            1.0f, 0.0f, 0.0f, 0.0f,
            0.0f, 0.0f, 0.0f, 0.0f,
            0.0f, 0.0f, 1.0f, 0.0f,
            1.0f, 0.0f, 0.0f, 1.0f,
            0.0f, 0.0f, 0.0f, 1.0f,
            0.0f, 0.0f, 1.0f, 1.0f
        };

        private readonly PanGestureRecognizer panAreaGesture = new PanGestureRecognizer();
        private readonly RectF cropRect = new RectF();
        private readonly Path cropAreaPath = new Path();
        private readonly Path blackOutPath = new Path();
        /// <summary>
        /// Black at alpha 200 of 255, so the image stays faintly visible outside the crop area.
        /// </summary>
        private readonly Color blackOutColor = new Color(0, 0, 0, 200);
        private readonly Paint pathPainter = new Paint();
        private readonly RectF panResizeRect = new RectF();
        /// <summary>
        /// Offset into panResizeEdgeAmounts for the handle being dragged, or -1 when the pan moves
        /// the whole rectangle; it is reset at the start of every pan.
        /// </summary>
        private int panResizeIndex = -1;

        private void Initialize()
        {
            pathPainter.AntiAlias = true;
            // Began comes before Executing, so the handle is chosen from the start point before
            // any movement is applied.
            panAreaGesture.Updated += (gesture, touches) =>
            {
                if (gesture.State == GestureRecognizerState.Executing)
                {
                    Panned(panAreaGesture.FocusX, panAreaGesture.FocusY, panAreaGesture.DeltaX, panAreaGesture.DeltaY);
                }
                else if (gesture.State == GestureRecognizerState.Began)
                {
                    CheckForPanResize(panAreaGesture.StartFocusX, panAreaGesture.StartFocusY);
                }
            };
        }
        private void CreatePaths()
        {
            // The handle circles have a radius of 6 points, converted to pixels.
            var resizeR = UIUtility.PointsToPixels(6.0f);
            cropAreaPath.Reset();
            blackOutPath.Reset();
            cropAreaPath.MoveTo(cropRect.Left, cropRect.Top);
            cropAreaPath.LineTo(cropRect.Right, cropRect.Top);
            cropAreaPath.LineTo(cropRect.Right, cropRect.Bottom);
            cropAreaPath.LineTo(cropRect.Left, cropRect.Bottom);
            cropAreaPath.Close();
            // add the 8 resize indicators
            cropAreaPath.AddCircle(cropRect.Left, cropRect.Top, resizeR, Path.Direction.Cw);
            cropAreaPath.AddCircle(cropRect.CenterX(), cropRect.Top, resizeR, Path.Direction.Cw);
            cropAreaPath.AddCircle(cropRect.Right, cropRect.Top, resizeR, Path.Direction.Cw);
            cropAreaPath.AddCircle(cropRect.Right, cropRect.CenterY(), resizeR, Path.Direction.Cw);
            cropAreaPath.AddCircle(cropRect.Right, cropRect.Bottom, resizeR, Path.Direction.Cw);
            cropAreaPath.AddCircle(cropRect.CenterX(), cropRect.Bottom, resizeR, Path.Direction.Cw);
            cropAreaPath.AddCircle(cropRect.Left, cropRect.Bottom, resizeR, Path.Direction.Cw);
            cropAreaPath.AddCircle(cropRect.Left, cropRect.CenterY(), resizeR, Path.Direction.Cw);
            // black out outside the crop area
            blackOutPath.MoveTo(0.0f, 0.0f);
            blackOutPath.LineTo(Width, 0);
            blackOutPath.LineTo(Width, cropRect.Top);
            blackOutPath.LineTo(0.0f, cropRect.Top);
            blackOutPath.LineTo(0.0f, 0.0f);
            blackOutPath.MoveTo(cropRect.Right, cropRect.Top);
            blackOutPath.LineTo(Width, cropRect.Top);
            blackOutPath.LineTo(Width, cropRect.Bottom);
            blackOutPath.LineTo(cropRect.Right, cropRect.Bottom);
            blackOutPath.LineTo(cropRect.Right, cropRect.Top);
            blackOutPath.MoveTo(0.0f, Height);
            blackOutPath.LineTo(0.0f, cropRect.Bottom);
            blackOutPath.LineTo(Width, cropRect.Bottom);
            blackOutPath.LineTo(Width, Height);
            blackOutPath.LineTo(0.0f, Height);
            blackOutPath.MoveTo(0.0f, cropRect.Top);
            blackOutPath.LineTo(cropRect.Left, cropRect.Top);
            blackOutPath.LineTo(cropRect.Left, cropRect.Bottom);
            blackOutPath.LineTo(0.0f, cropRect.Bottom);
            blackOutPath.LineTo(0.0f, cropRect.Top);
        }
        private void Panned(float x, float y, float deltaX, float deltaY)
        {
            if (panResizeIndex != -1)
            {
                // Example: the top-left handle gives index 0 and factors 1, 1, 0, 0, so a delta of
                // (10, -5) moves Left by 10 and Top by -5 while Right and Bottom stay put; the
                // top-middle handle (index 4) moves only Top.
                float leftFactor = panResizeEdgeAmounts[panResizeIndex + 0];
                float topFactor = panResizeEdgeAmounts[panResizeIndex + 1];
                float rightFactor = panResizeEdgeAmounts[panResizeIndex + 2];
                float bottomFactor = panResizeEdgeAmounts[panResizeIndex + 3];
                cropRect.Left += (deltaX * leftFactor);
                cropRect.Top += (deltaY * topFactor);
                cropRect.Right += (deltaX * rightFactor);
                cropRect.Bottom += (deltaY * bottomFactor);
                Invalidate();
            }
            else
            {
                // When no handle was hit, the rectangle moves as a whole and keeps its size.
                cropRect.Offset(deltaX, deltaY);
                Invalidate();
            }
        }
        private void CheckForPanResize(float x, float y)
        {
            panResizeIndex = -1;
            // Each handle's hit area reaches 40 points to every side of the handle point, so it is
            // 80 points across.
            int resizeWidthHeight = (int)UIUtility.PointsToPixels(40.0f);
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    if (row == 1 && col == 1)
                    {
                        // skip center, no resize for you
                        continue;
                    }

                    // Dividing col and row by 2 gives the fractions 0, 0.5 and 1, which select the
                    // left edge, midpoint and right edge (or the top, middle and bottom).
                    float xTest = cropRect.Left + (cropRect.Width() * (col / 2.0f));
                    float yTest = cropRect.Top + (cropRect.Height() * (row / 2.0f));
                    panResizeRect.Set(xTest - resizeWidthHeight, yTest - resizeWidthHeight, xTest + resizeWidthHeight, yTest + resizeWidthHeight);
                    if (panResizeRect.Contains(x, y))
                    {
                        // The index is the row-major position times four fields: row 2, col 2
                        // (bottom-right) gives 32, whose factors move Right and Bottom. The first
                        // hit wins, so when handles overlap on a small rectangle, the earlier one
                        // in top-left order is chosen.
                        panResizeIndex = ((row * 3) + col) * 4;
                        return;
                    }
                }
            }
        }
        protected override void OnDraw(Canvas canvas)
        {
            pathPainter.SetStyle(Paint.Style.Fill);
            pathPainter.Color = blackOutColor;
            canvas.DrawPath(blackOutPath, pathPainter);

            pathPainter.SetStyle(Paint.Style.Stroke);
            // The outline and handles are stroked twice, first 5 points wide in white and then 1
            // point wide in black on top, which gives a black line with a white border.
            pathPainter.Color = Color.White;
            pathPainter.StrokeWidth = UIUtility.PointsToPixels(5.0f);
            canvas.DrawPath(cropAreaPath, pathPainter);
            pathPainter.Color = Color.Black;
            pathPainter.StrokeWidth = UIUtility.PointsToPixels(1.0f);
            canvas.DrawPath(cropAreaPath, pathPainter);
        }
        /// <summary>
        /// Returns the live rectangle, not a copy; a caller who changes it should call Invalidate
        /// so the paths are rebuilt.
        /// </summary>
        public RectF CropRect { get { return cropRect; } }
        public CropOverlayView(Context context) : base(context)
        {
            Initialize();
        }
        public CropOverlayView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        public CropOverlayView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
        public override void Invalidate()
        {
            // Because the paths are rebuilt here, every redraw request, including those from
            // Panned, draws from the current cropRect and view size.
            CreatePaths();
            base.Invalidate();
        }
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Every touch is also fed to the pan recognizer, and the method always reports the
            // event as handled.
            base.DispatchTouchEvent(e);
            this.ProcessMotionEvent(panAreaGesture, e);
            return true;
        }
    }
}
