/*
 * Pans and zooms a single content view inside this view, using a two-finger pan, a pinch and a
 * double tap. The content's on-screen placement is held as a center point and a scale, and
 * UpdateContentBounds turns them into contentBounds. OnLayout keeps the content centered or near
 * the edges and applies those bounds to the content view as translation and scale, while the
 * content keeps its LayoutParameters size. Zoom changes go through SetZoomScale, either straight
 * from gestures or frame by frame from ZoomAnimation. Fitting the content to the view runs after a
 * delay when content is set, when the size changes and on some double taps.
 */
using System;
using System.Diagnostics;
using System.Linq;

using Android.Util;
using Android.Content;
using Android.Views;
using Android.Graphics;

using Java.Lang;
using Math = System.Math;
using PointF = Android.Graphics.PointF;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// iOS - like UIScrollView, which we can mimic exactly on android.
    /// </summary>
    public class UIScrollView : ViewGroup
    {
        /// <summary>
        /// Animates a zoom over 350 ms with ease-in-out, reposting itself on every animation frame
        /// until it finishes; only one animation runs at a time.
        /// </summary>
        private class ZoomAnimation
        {
            private const float zoomTime = 350.0f;

            private UIScrollView sv;
            private Stopwatch timer;
            private float startScale;
            private float endScale;
            private float focusX;
            private float focusY;
            private float centerX;
            private float centerY;
            private float startCenterX;
            private float startCenterY;
            private Runnable runner;

            private float InterpolationEaseInOut(float input)
            {
                // Maps 0 to 1 onto a cosine curve with a slow start and a slow end: t = 0 gives
                // cos(pi) / 2 + 0.5 = 0, t = 0.5 gives 0.5, and t = 1 gives 1.
                return (float)((Math.Cos((input + 1.0f) * Math.PI) / 2.0f) + 0.5f);
            }

            private float Interpolate()
            {
                // Elapsed time is clamped so the final frame lands exactly on the end values.
                float t = (float)timer.Elapsed.TotalMilliseconds / zoomTime;
                t = Math.Min(1.0f, t);
                return InterpolationEaseInOut(t);
            }

            public bool AnimationInProgress { get; private set; }

            private float CalculateDeltaScale(float t)
            {
                // Linear blend between the two scales; for example, going from 1 to 3 at eased t
                // 0.5 gives 2.
                return startScale + t * (endScale - startScale);
            }

            public ZoomAnimation(UIScrollView sv)
            {
                this.sv = sv;
            }

            /// <summary>
            /// Negative centerX and centerY ask for a zoom around the focus point; otherwise the
            /// content center also glides to (centerX, centerY). Start values are captured now, so
            /// later frames interpolate from where the content was when the animation began.
            /// </summary>
            public void SetZoomScale(float scale, float focusX, float focusY, float centerX, float centerY)
            {
                if (AnimationInProgress)
                {
                    // ignore calls to set the zoom while we are already doing an animation
                    return;
                }
                AnimationInProgress = true;
                this.startScale = sv.ZoomScale;
                this.endScale = scale;
                this.focusX = focusX;
                this.focusY = focusY;
                this.centerX = centerX;
                this.centerY = centerY;
                this.startCenterX = sv.contentCenter.X;
                this.startCenterY = sv.contentCenter.Y;
                timer = Stopwatch.StartNew();
                runner = new Runnable(() =>
                {
                    Run();
                });
                sv.PostOnAnimation(runner);
            }

            public void Run()
            {
                // A null runner means the animation has already finished.
                if (runner == null)
                {
                    return;
                }
                float t = Interpolate();
                float targetScale = CalculateDeltaScale(t);
                // When both centers are negative, the zoom goes around the focus point. Otherwise
                // it zooms about the current center while the center moves linearly, by eased t,
                // from its start toward the target.
                if (centerX < 0.0f && centerY < 0.0f)
                {
                    sv.SetZoomScale(targetScale, focusX, focusY);
                }
                else
                {
                    sv.SetZoomScale(targetScale, -1.0f, -1.0f);
                    float deltaCenterX = (startCenterX - centerX) * t;
                    float deltaCenterY = (startCenterY - centerY) * t;
                    sv.contentCenter.X = startCenterX - deltaCenterX;
                    sv.contentCenter.Y = startCenterY - deltaCenterY;
                    sv.UpdateContentBounds();
                    sv.RequestLayout();
                }

                // Reaching t = 1 clears the runner and the busy flag, so the next SetZoomScale can
                // start a new animation.
                if (t >= 1.0f)
                {
                    AnimationInProgress = false;
                    runner = null;
                }
                else
                {
                    sv.PostOnAnimation(runner);
                }
            }
        }

        private Android.Views.View contentView;
        private float zoomScale;
        /// <summary>
        /// The view's own rectangle in its own coordinates, refreshed on every layout.
        /// </summary>
        private readonly RectF bounds = new RectF();
        private readonly ZoomAnimation zoomAnimation;
        /// <summary>
        /// Center of the scaled content in this view's coordinates. Together with zoomScale and the
        /// content's LayoutParameters size, it defines contentBounds.
        /// </summary>
        private readonly PointF contentCenter = new PointF();
        /// <summary>
        /// Scaled content rectangle built by UpdateContentBounds; every change to contentCenter or
        /// zoomScale needs that call afterwards.
        /// </summary>
        private readonly RectF contentBounds = new RectF();

        public UIScrollView(Context context) : this(context, null, 0)
        {
        }

        public UIScrollView(Context context, IAttributeSet attr) : this(context, attr, 0)
        {
        }

        public UIScrollView(Context context, IAttributeSet attr, int defStyle) : base(context, attr, defStyle)
        {
            // Scales are reset before the animation and gestures exist; the content is fitted only
            // once a ContentView is set.
            ResetScales();
            this.ScrollEnabled = true;
            this.SetBackgroundColor(Android.Graphics.Color.LightGray);
            this.zoomAnimation = new ZoomAnimation(this);
            CreateGestures();
        }

        private static float Clamp(float v, float min, float max)
        {
            return Math.Max(min, Math.Min(v, max));
        }

        /// <summary>
        /// Scales width and height to fit inside rect while keeping the aspect ratio, then centers
        /// them in rect. For example, a 100x100 size in a rect at 0,0,200,100 scales by min(2, 1) =
        /// 1 and becomes 50,0,150,100.
        /// </summary>
        private void FitSize(float width, float height, RectF rect)
        {
            float scaleWidth = rect.Width() / width;
            float scaleHeight = rect.Height() / height;
            float scale = Math.Min(scaleWidth, scaleHeight);
            width *= scale;
            height *= scale;
            rect.Left += (rect.Width() - width) * 0.5f;
            rect.Top += (rect.Height() - height) * 0.5f;
            rect.Right = rect.Left + width;
            rect.Bottom = rect.Top + height;
        }

        private void CalculateFitScale()
        {
            if (contentView == null)
            {
                return;
            }
            float contentWidth = contentView.LayoutParameters.Width;
            float contentHeight = contentView.LayoutParameters.Height;
            // The fit scale is the smaller of the two view-to-content ratios, so the whole content
            // shows. For example, a 1000x800 view and 2000x1000 content give min(0.5, 0.8) = 0.5,
            // and MinScale becomes 0.25.
            float scaleWidth = Width / contentWidth;
            float scaleHeight = Height / contentHeight;
            FitZoomScale = Math.Min(scaleWidth, scaleHeight);
            MinScale = FitZoomScale * 0.5f;
        }

        private void FitContentView()
        {
            // Needs content and a laid-out size. The zoom is then animated 50 ms later toward the
            // fit scale, with the content center moving to the middle of the view.
            if (contentView == null || Width < 1 || Height < 1)
            {
                return;
            }
            CalculateFitScale();
            RequestLayout();
            UIUtility.RunOnUIThreadWithDelay(50, () =>
            {
                this.zoomAnimation.SetZoomScale(FitZoomScale, Width * 0.5f, Height * 0.5f, Width * 0.5f, Height * 0.5f);
            });
        }

        private void UpdateContentBounds()
        {
            if (contentView == null)
            {
                return;
            }
            // Example: 400x300 content at zoom 2 centered at (500, 400) gives bounds
            // 100,100,900,700.
            float w = contentView.LayoutParameters.Width * this.zoomScale;
            float h = contentView.LayoutParameters.Height * this.zoomScale;
            this.contentBounds.Set
            (
                this.contentCenter.X - w * 0.5f, this.contentCenter.Y - h * 0.5f,
                this.contentCenter.X + w * 0.5f, this.contentCenter.Y + h * 0.5f
            );
        }

        private void DoubleTapped(float x, float y)
        {
            if (!ScrollEnabled)
            {
                return;
            }
            // A double tap returns to fit when the zoom is more than twice or less than 0.9 times
            // the fit scale. In between, it animates to 80% of MaxScale around the tap point,
            // which is 48 with the default MaxScale of 60.
            if (zoomScale > FitZoomScale * 2.0f || zoomScale < FitZoomScale * 0.9f)
            {
                FitContentView();
            }
            else
            {
                // zoom in on content view where the user tapped
                this.zoomAnimation.SetZoomScale(MaxScale * 0.8f, x, y, -1.0f,-1.0f);
            }
        }

        private void CreateGestures()
        {
            PanGesture = new PanGestureRecognizer();
            // Panning needs two fingers and starts with no movement threshold; each update moves
            // the content center by the finger delta.
            PanGesture.MinimumNumberOfTouchesToTrack = 2;
            PanGesture.PlatformSpecificView = this;
            PanGesture.ThresholdUnits = 0.0f;
            PanGesture.Updated += (gesture, touches) =>
            {
                if (PanGesture.State == GestureRecognizerState.Executing)
                {
                    contentCenter.Offset(PanGesture.DeltaX, PanGesture.DeltaY);
                    UpdateContentBounds();
                    RequestLayout();
                }
            };

            ScaleGesture = new ScaleGestureRecognizer();
            ScaleGesture.PlatformSpecificView = this;
            ScaleGesture.ThresholdUnits = 0.0f;
            ScaleGesture.Updated += (gesture, touches) =>
            {
                if (ScaleGesture.State == GestureRecognizerState.Executing)
                {
                    // Pinch updates multiply the current scale, so the scale compounds across
                    // updates; SetZoomScale clamps the result.
                    float newScale = this.zoomScale * ScaleGesture.ScaleMultiplier;
                    SetZoomScale(newScale, ScaleGesture.FocusX, ScaleGesture.FocusY);
                }
            };

            DoubleTapGesture = new TapGestureRecognizer();
            DoubleTapGesture.NumberOfTapsRequired = 2;
            DoubleTapGesture.PlatformSpecificView = this;
            DoubleTapGesture.Updated += (gesture, touches) =>
            {
                if (DoubleTapGesture.State == GestureRecognizerState.Ended)
                {
                    // The tap location comes from the first touch reported, and an invalid touch
                    // is ignored.
                    GestureTouch touch = touches.FirstOrDefault();
                    if (touch.IsValid())
                    {
                        DoubleTapped(touch.X, touch.Y);
                    }
                }
            };

            // smooth zooming/scaling and panning makes life easier
            PanGesture.AllowSimultaneousExecution(ScaleGesture);
        }

        private void ResetScales()
        {
            // These defaults apply until a fit is computed; CalculateFitScale then replaces
            // MinScale with half the fit scale.
            MinScale = 0.1f;
            MaxScale = 60.0f;
            this.zoomScale = 1.0f;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The measured size is the spec size minus padding, whatever the measure mode;
            // children get the unchanged specs.
            int width = Android.Views.View.MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight;
            int height = Android.Views.View.MeasureSpec.GetSize(heightMeasureSpec) - PaddingTop - PaddingBottom;
            SetMeasuredDimension(width, height);
            MeasureChildren(widthMeasureSpec, heightMeasureSpec);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Nothing is placed while the content is missing, hidden or gone.
            if (contentView == null || contentView.Visibility == ViewStates.Gone || contentView.Visibility == ViewStates.Invisible)
            {
                return;
            }

            this.bounds.Set(0.0f, 0.0f, Width, Height);

            // Content smaller than 90% of the view in both directions is kept centered instead of
            // staying where it was panned.
            if (this.contentBounds.Width() < this.bounds.Width() * 0.9f && this.contentBounds.Height() < this.bounds.Height() * 0.9f)
            {
                // content is small, center it
                this.contentCenter.Set(Width * 0.5f, Height * 0.5f);
                UpdateContentBounds();
            }
            else
            {
                // check and constrain the bounds for the content
                bool centerChanged = false;
                float widthPadding = Width * 0.1f;
                float heightPadding = Height * 0.1f;
                // Otherwise a 10% margin is enforced on one side only when the content has pulled
                // away from it while its other side is beyond the opposite margin. For example,
                // Width 1000 gives a margin of 100, and bounds from 300 to 1500 move the center
                // 200 left so the left edge sits at 100.
                if (contentBounds.Left > widthPadding && contentBounds.Right > Width - widthPadding)
                {
                    contentCenter.X -= contentBounds.Left - widthPadding;
                    centerChanged = true;
                }
                else if (contentBounds.Right < Width - widthPadding && contentBounds.Left < widthPadding)
                {
                    // Mirror case: the right edge is pulled back to Width minus the margin.
                    contentCenter.X += (Width - contentBounds.Right - widthPadding);
                    centerChanged = true;
                }
                if (contentBounds.Top > heightPadding && contentBounds.Bottom > Height - heightPadding)
                {
                    contentCenter.Y -= contentBounds.Top - heightPadding;
                    centerChanged = true;
                }
                else if (contentBounds.Bottom < Height - heightPadding && contentBounds.Top < heightPadding)
                {
                    contentCenter.Y += (Height - contentBounds.Bottom - heightPadding);
                    centerChanged = true;
                }
                if (centerChanged)
                {
                    UpdateContentBounds();
                }
            }

            // Translation places the content at the top-left of contentBounds. The content keeps
            // its LayoutParameters size and is enlarged on screen through ScaleX and ScaleY.
            this.contentView.TranslationX = contentBounds.Left;
            this.contentView.TranslationY = contentBounds.Top;
            this.contentView.ScaleX = zoomScale;
            this.contentView.ScaleY = zoomScale;
            this.contentView.Layout(0, 0, contentView.LayoutParameters.Width, contentView.LayoutParameters.Height);
        }

        protected override void OnSizeChanged(int w, int h, int oldW, int oldH)
        {
            base.OnSizeChanged(w, h, oldW, oldH);
            if (contentView == null)
            {
                return;
            }

            // this fires before we get a chance to do the layout, give it a hefty delay before resetting the content view
            UIUtility.RunOnUIThreadWithDelay(500, () =>
            {
                CalculateFitScale();
                // The new size w and h captured by the callback set the center, and then the fit
                // scale is applied again.
                contentCenter.X = w * 0.5f;
                contentCenter.Y = h * 0.5f;
                UpdateContentBounds();
                FitContentView();
            });
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Base dispatch still reaches child views. Each event then goes to the double-tap,
            // pinch and pan recognizers in that order, and true is returned whatever the base
            // result.
            base.DispatchTouchEvent(e);

            GestureRecognizerExtension.ProcessMotionEvent(this, DoubleTapGesture, e);
            GestureRecognizerExtension.ProcessMotionEvent(this, ScaleGesture, e);
            GestureRecognizerExtension.ProcessMotionEvent(this, PanGesture, e);
            return true;
        }

        public void ResetZoom()
        {
            FitContentView();
        }

        /// <summary>
        /// Maps a point in this view to unscaled content coordinates and is the inverse of
        /// TransformCoordinateFromContentView. With bounds left 100 and zoom 2, x = 300 maps to
        /// 100, and 100 maps back to 300. Without content, both methods return the origin.
        /// </summary>
        public PointF TransformCoordinateToContentView(float x, float y)
        {
            if (contentView == null)
            {
                return new PointF(0.0f, 0.0f);
            }
            x = (x - contentBounds.Left) / zoomScale;
            y = (y - contentBounds.Top) / zoomScale;
            return new PointF(x, y);
        }

        public PointF TransformCoordinateFromContentView(float x, float y)
        {
            if (contentView == null)
            {
                return new PointF(0.0f, 0.0f);
            }
            x = contentBounds.Left + (x * zoomScale);
            y = contentBounds.Top + (y * zoomScale);
            return new PointF(x, y);
        }

        public void SetZoomScale(float zoomScale, float focusX, float focusY)
        {
            // The equality check compares the requested value before clamping.
            if (contentView == null || zoomScale == this.zoomScale)
            {
                return;
            }

            float oldZoom = this.zoomScale;
            zoomScale = Clamp(zoomScale, MinScale, MaxScale);
            // Negative focus coordinates skip the focus adjustment, so the zoom goes around the
            // current center.
            if (focusX >= 0.0f && focusY >= 0.0f)
            {
                // zoom around the pinch/spread
                float newWidth = contentView.LayoutParameters.Width * zoomScale;
                float newHeight = contentView.LayoutParameters.Height * zoomScale;
                float deltaWidth = newWidth - contentBounds.Width();
                float deltaHeight = newHeight - contentBounds.Height();
                PointF pts = TransformCoordinateToContentView(focusX, focusY);
                // The focus point's place across the content, from -0.5 at the left edge to 0.5 at
                // the right, sets how much of the growth shifts the center. For example, 400-wide
                // content going from zoom 1 to 2 grows by 400; a focus at content x 300 gives
                // 0.25, so the center moves 100 left and the focus stays at the same screen point.
                float pctX = Clamp((-0.5f) + (pts.X / contentView.LayoutParameters.Width), -0.5f, 0.5f);
                float pctY = Clamp((-0.5f) + (pts.Y / contentView.LayoutParameters.Height), -0.5f, 0.5f);
                contentCenter.Offset(deltaWidth * -pctX, deltaHeight * -pctY);
            }

            this.zoomScale = zoomScale;
            UpdateContentBounds();
            RequestLayout();

            // Subscribers receive the zoom before and after the change.
            ZoomScaleChanged?.Invoke(this, oldZoom, zoomScale);
        }

        /// <summary>
        /// Setting the same view again removes and re-adds it, which resets the scales and fits it
        /// again.
        /// </summary>
        public void RefreshContentView()
        {
            var v = contentView;
            ContentView = null;
            ContentView = v;
        }

        /// <summary>
        /// Minimum scale
        /// </summary>
        public float MinScale { get; set; }

        /// <summary>
        /// Maximum scale
        /// </summary>
        public float MaxScale { get; set; }

        public float ZoomScale
        {
            get
            {
                return zoomScale;
            }
            set
            {
                // Assigning this property zooms around the current center, with no animation.
                this.SetZoomScale(value, -1.0f, -1.0f);
            }
        }

        /// <summary>
        /// Always reads 1 and ignores assigned values.
        /// </summary>
        public float ZoomSpeed
        {
            get { return 1.0f; }
            set { }
        }

        /// <summary>
        /// Scale at which the whole content fits. CalculateFitScale sets it, and it stays 0 until
        /// that has run.
        /// </summary>
        public float FitZoomScale { get; private set; }

        /// <summary>
        /// Enable or disable scroll and scale
        /// </summary>
        public bool ScrollEnabled { get; set; }

        public Android.Views.View ContentView
        {
            get { return contentView; }
            set
            {
                // Replacing the content removes the old view first; the scales are reset even when
                // the new value is null.
                if (this.contentView != null)
                {
                    this.RemoveView(contentView);
                }
                this.contentView = value;
                ResetScales();
                if (contentView != null)
                {
                    this.AddView(contentView);
                    // Android pivot values are in pixels, so 0.5 puts the pivot at the top-left
                    // corner. This lets OnLayout's translation pin the scaled view's top-left to
                    // contentBounds.
                    this.contentView.PivotX = 0.5f;
                    this.contentView.PivotY = 0.5f;
                    this.FitContentView();
                }
            }
        }

        public PanGestureRecognizer PanGesture { get; private set; }
        public ScaleGestureRecognizer ScaleGesture { get; private set; }
        public TapGestureRecognizer DoubleTapGesture { get; private set; }

        /// <summary>
        /// The arguments are the sender, the old zoom and the new zoom.
        /// </summary>
        public event Action<UIScrollView, float, float> ZoomScaleChanged;
    }
}
