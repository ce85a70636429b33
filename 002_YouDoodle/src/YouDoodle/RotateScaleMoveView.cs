/*
 * Wraps one content view in a frame that can be moved, rotated and resized, with a bordered
 * overlay, optional edge dots and three corner icons for rotation, scaling and more options.
 * Touches reach the icons first through base dispatch, where each icon feeds its own recognizers,
 * and then the container's pan, scale, rotate and tap recognizers. Their Updated handlers call
 * AdjustScale, AdjustRotation, HandlePan or the popup helpers. Scaling either changes the
 * content's ScaleX and ScaleY or changes scaleWidth and scaleHeight, from which OnLayout sizes and
 * centers the content. LayoutParameters must hold sizes before ContentView is assigned, because
 * the setter, OnMeasure and OnLayout all read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    // UIView of an image for rotate, stretch and scale
    public class RotateScaleMoveView : ViewGroup
    {
        /// <summary>
        /// Copied into each recognizer in gestures by the Scale setter.
        /// </summary>
        private float scale = 1.0f;
        /// <summary>
        /// Divides the icon sizes in OnLayout; zero or a negative value is treated as 1.
        /// </summary>
        private float fitScale = 1.0f;
        private readonly PanGestureRecognizer panGesture = new PanGestureRecognizer();
        private readonly ScaleGestureRecognizer scaleGesture = new ScaleGestureRecognizer();
        private readonly RotateGestureRecognizer rotateGesture = new RotateGestureRecognizer();
        private readonly OneTouchRotateGestureRecognizer oneTouchRotateGesture = new OneTouchRotateGestureRecognizer();
        private readonly OneTouchScaleGestureRecognizer oneTouchScaleGesture = new OneTouchScaleGestureRecognizer { ZoomSpeed = 1.0f };
        private readonly TapGestureRecognizer tapGesture = new TapGestureRecognizer();
        /// <summary>
        /// Tap recognizers for the edit, rotate and scale icons; each is fed only by its own icon's
        /// touch dispatch.
        /// </summary>
        private readonly TapGestureRecognizer editViewTapGesture = new TapGestureRecognizer();
        private readonly TapGestureRecognizer rotateViewTapGesture = new TapGestureRecognizer();
        private readonly TapGestureRecognizer scaleViewTapGesture = new TapGestureRecognizer();

        private ImageViewWithGesture rotateView;
        private ImageViewWithGesture scaleView;
        private ImageViewWithGesture editView;

        // pan
        private float panX, panY;

        // resize
        private float resizeXMultiplier, resizeYMultiplier;

        /// <summary>
        /// Receives the view scale in the Scale setter; the rotate and scale icon tap recognizers
        /// are not in this list.
        /// </summary>
        private GestureRecognizer[] gestures;
        /// <summary>
        /// Inserted at child index 0 so the overlay and icons draw over it.
        /// </summary>
        private View contentView;
        private OverlayView overlayView;

        /// <summary>
        /// Size given to the content in OnLayout; set from LayoutParameters when content is
        /// assigned, and kept at no less than half of them by the resize paths.
        /// </summary>
        private float scaleWidth, scaleHeight;

        #region Constructor

        /// <summary>
        /// An icon that forwards every touch event to its own recognizers after normal dispatch and
        /// always reports the event as handled, so it keeps receiving the rest of the touch
        /// sequence.
        /// </summary>
        private class ImageViewWithGesture : ImageView
        {
            public ImageViewWithGesture(Context context) : base(context) { }

            public override bool DispatchTouchEvent(MotionEvent e)
            {
                base.DispatchTouchEvent(e);
                if (Gestures != null)
                {
                    this.ProcessMotionEvent(e, Gestures);
                }
                return true;
            }

            public GestureRecognizer[] Gestures { get; set; }
        }

        /// <summary>
        /// Draws the four edge resize dots when resizing by width and height is on; the border
        /// itself comes from the background resource set in Initialize.
        /// </summary>
        private class OverlayView : View
        {
            private readonly Paint dotPaint = new Paint(PaintFlags.AntiAlias);
            private RotateScaleMoveView container;
            
            /// <summary>
            /// Half the side of each square touch zone around a dot, sized apart from the drawn dot
            /// radius.
            /// </summary>
            internal static readonly float dotDragRadius = UIUtility.PointsToPixels(24.0f);
            internal static readonly float dotRadius = UIUtility.PointsToPixels(8.0f);
            internal static readonly float dotOffset = UIUtility.PointsToPixels(8.0f);
            private static readonly float dotBorder = UIUtility.PointsToPixels(2.0f);

            public OverlayView(RotateScaleMoveView v) : base(v.Context)
            {
                this.container = v;
            }

            /// <summary>
            /// The shared paint is switched from white fill to a black stroke on every call, so
            /// each dot is a white disc with a black ring.
            /// </summary>
            private void DrawDot(Canvas c, float x, float y)
            {
                dotPaint.Color = Color.White;
                dotPaint.SetStyle(Paint.Style.Fill);
                c.DrawCircle(x, y, dotRadius, dotPaint);
                dotPaint.Color = Color.Black;
                dotPaint.SetStyle(Paint.Style.Stroke);
                dotPaint.StrokeWidth = dotBorder;
                c.DrawCircle(x, y, dotRadius, dotPaint);
            }

            protected override void OnDraw(Canvas canvas)
            {
                base.OnDraw(canvas);
                if (this.container.UseWidthAndHeightWhenScaling)
                {
                    // Dot centers sit dotRadius + dotOffset in from the middle of each edge,
                    // inside the drag zones tested in CheckForPanToStartResizeBounds.
                    DrawDot(canvas, dotRadius + dotOffset, Height * 0.5f);
                    DrawDot(canvas, Width * 0.5f, dotRadius + dotOffset);
                    DrawDot(canvas, Width - dotRadius - dotOffset, Height * 0.5f);
                    DrawDot(canvas, Width * 0.5f, Height - dotRadius - dotOffset);
                }
            }
        }

        public RotateScaleMoveView(Context context)
                : base(context)
        {
            Initialize();
        }

        public RotateScaleMoveView(Context context, IAttributeSet attrs)
                : base(context, attrs)
        {
            Initialize();
        }

        public RotateScaleMoveView(Context context, IAttributeSet attrs, int defStyle)
                : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        #region Properties

        public View ContentView
        {
            get { return contentView; }
            set
            {
                // Assigning the same view again does nothing; otherwise the previous content is
                // detached from its parent before the new one is added.
                if (value != contentView)
                {
                    (contentView?.Parent as ViewGroup)?.RemoveView(contentView);
                    contentView = value;
                    // The starting content size is the full frame, so LayoutParameters must
                    // already be set here.
                    this.scaleWidth = this.LayoutParameters.Width;
                    this.scaleHeight = this.LayoutParameters.Height;
                    // Index 0 puts the content beneath the overlay and icons.
                    this.AddView(contentView, 0);
                    this.RequestLayout();
                }
            }
        }

        /// <summary>
        /// If true, when scaling we will use width and height to resize instead of calling View.ScaleX and View.ScaleY to prevent
        /// scale bubble effect where single line text and multiline text can't coexist with width and height, defaults to false.
        /// Set LayoutParams width and height for RotateScaleMoveView accordingly and make ContentView fill whole space.
        /// </summary>
        public bool UseWidthAndHeightWhenScaling { get; set; }

        public event EventHandler Tapped;

        public float Scale
        {
            get { return this.scale; }
            set
            {
                if (value != scale)
                {
                    scale = value;
                    foreach (GestureRecognizer r in gestures)
                    {
                        r.PlatformSpecificViewScale = scale;
                    }
                }
            }
        }

        public float FitScale
        {
            get { return this.fitScale; }
            set
            {
                if (value != fitScale)
                {
                    fitScale = value;
                    this.UpdateFromFitScale();
                }
            }
        }

        public bool TransformUsesContentView { get; set; }
        public View EditView { get { return editView; } }
        public TapGestureRecognizer TapGesture { get { return tapGesture; } }

        #endregion

        #region Private methods

        private void InvalidateContentView()
        {
            // Requires content to be set. A TextView gets its text cleared and restored so it
            // re-flows at the new size; other views are only invalidated.
            TextView textView = contentView as TextView;
            if (textView == null)
            {
                contentView.Invalidate();
                return;
            }
            string text = textView.Text;
            textView.Text = null;
            textView.Text = text;
        }

        private void CheckForPanToStartResizeBounds()
        {
            // only check this if resize is allowed
            if (!UseWidthAndHeightWhenScaling)
            {
                return;
            }

            // Uses the pan's starting focus point, tested against square zones of side 2 ×
            // dotDragRadius centered on each edge midpoint, in the order left, top, right, bottom;
            // the first match wins. Example: with a dotDragRadius of 48 pixels on a 400 × 300
            // view, the left zone spans x 0 to 96 and y 102 to 198.
            Android.Graphics.PointF panStart = new Android.Graphics.PointF(panGesture.StartFocusX, panGesture.StartFocusY);
            RectangleF panBounds;

            // left
            float dotDiameter = OverlayView.dotDragRadius * 2.0f;
            panBounds = new RectangleF(0, Height * 0.5f - OverlayView.dotDragRadius, dotDiameter, dotDiameter);
            if (panBounds.Contains(panStart.X, panStart.Y))
            {
                resizeXMultiplier = -1;
                resizeYMultiplier = 0;
                return;
            }

            // top
            panBounds = new RectangleF(Width * 0.5f - OverlayView.dotDragRadius, 0, dotDiameter, dotDiameter);
            if (panBounds.Contains(panStart.X, panStart.Y))
            {
                resizeXMultiplier = 0;
                resizeYMultiplier = -1;
                return;
            }

            // right
            panBounds = new RectangleF(Width - dotDiameter, Height * 0.5f - OverlayView.dotDragRadius, dotDiameter, dotDiameter);
            if (panBounds.Contains(panStart.X, panStart.Y))
            {
                resizeXMultiplier = 1;
                resizeYMultiplier = 0;
                return;
            }

            // bottom
            panBounds = new RectangleF(Width * 0.5f - OverlayView.dotDragRadius, Height - dotDiameter, dotDiameter, dotDiameter);
            if (panBounds.Contains(panStart.X, panStart.Y))
            {
                resizeXMultiplier = 0;
                // If no zone matches, both multipliers stay at 0 from the end of the last pan, so
                // this pan moves the view instead of resizing it.
                resizeYMultiplier = 1;
            }
        }

        private void AdjustWidthAndHeight(float xOffset, float yOffset)
        {
            // The multiplier turns drag direction into growth: on the left dot (-1), a 10-pixel
            // drag to the left adds 10 to the width. Sizes never drop below half the layout size,
            // and OnLayout recenters the content, so it grows on both sides.
            scaleWidth = Math.Max(this.LayoutParameters.Width * 0.5f, scaleWidth + (xOffset * resizeXMultiplier));
            scaleHeight = Math.Max(this.LayoutParameters.Height * 0.5f, scaleHeight + (yOffset * resizeYMultiplier));
            this.RequestLayout();
            InvalidateContentView();
        }

        private void AdjustScale(float multiplierX, float multiplierY)
        {
            // BubbleUI doesn't work well with View.ScaleX and View.ScaleY when the width and height need to change instead
            // and we can't get the text to render and re-flow properly
            if (UseWidthAndHeightWhenScaling)
            {
                // Multiplies the stored size, for example 200 × 1.05 = 210, with the same
                // half-size lower limit as dragging.
                scaleWidth = Math.Max(this.LayoutParameters.Width * 0.5f, scaleWidth * multiplierX);
                scaleHeight = Math.Max(this.LayoutParameters.Height * 0.5f, scaleHeight * multiplierY);
                this.RequestLayout();
                InvalidateContentView();
            }
            else
            {
                // Compounds on the current content scale, with no lower limit.
                contentView.ScaleX *= multiplierX;
                contentView.ScaleY *= multiplierY;
            }

            // force a re-layout
            this.TranslationX += 4.0f;
            this.TranslationX -= 4.0f;
        }

        private void AdjustRotation(float degrees)
        {
            // Wraps the sum once: 350 + 20 becomes 10 and 5 - 10 becomes 355; a result of exactly
            // 360 is kept.
            float rotation = contentView.Rotation + degrees;
            if (rotation > 360.0f)
            {
                rotation -= 360.0f;
            }
            else if (rotation < 0.0f)
            {
                rotation = 360.0f + rotation;
            }
            contentView.Rotation = rotation;

            // force a re-layout
            this.TranslationX += 4.0f;
            this.TranslationX -= 4.0f;
        }

        private void HandlePan(GestureTouch touch)
        {
            // Screen coordinates do not shift when this view itself moves; storing the new
            // position at the end makes each call apply only the latest step.
            float diffX = touch.ScreenX - panX;
            float diffY = touch.ScreenY - panY;
            // Resizing takes priority when the pan began on a dot; otherwise either the content
            // alone or the whole frame moves.
            if (resizeXMultiplier != 0.0f || resizeYMultiplier != 0.0f)
            {
                // don't move, adjust the width and height instead
                AdjustWidthAndHeight(diffX, diffY);
            }
            else if (TransformUsesContentView)
            {
                contentView.TranslationX += diffX;
                contentView.TranslationY += diffY;
            }
            else
            {
                this.TranslationX += diffX;
                this.TranslationY += diffY;
            }
            panX = touch.ScreenX;
            panY = touch.ScreenY;
        }

        private void HandleRotateIconTapped()
        {
            if (this.TransformUsesContentView)
            {
                return; // no op for complete views
            }

            ViewGroup rootView =
                View.Inflate(this.Context, Resource.Layout.DoodleOptionsRotate, null) as ViewGroup;
            SliderWithText xSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(rootView, Resource.Id.DoodleOptionsRotateXSlider);
            SliderWithText ySlider = UIUtility.FindViewByIdRecursive<SliderWithText>(rootView, Resource.Id.DoodleOptionsRotateYSlider);
            SliderWithText zSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(rootView, Resource.Id.DoodleOptionsRotateZSlider);
            // Each slider spans 0 to 360, starts at the content's current rotation about its axis
            // and writes back on every change.
            xSlider.SetRange(0.0f, 360.0f, contentView.RotationX);
            ySlider.SetRange(0.0f, 360.0f, contentView.RotationY);
            zSlider.SetRange(0.0f, 360.0f, contentView.Rotation);
            xSlider.ValueChanged += (sender, e) => { contentView.RotationX = xSlider.Value; };
            ySlider.ValueChanged += (sender, e) => { contentView.RotationY = ySlider.Value; };
            zSlider.ValueChanged += (sender, e) => { contentView.Rotation = zSlider.Value; };

            // A square popup centered in the window of the rotate icon; focusable and
            // outside-touchable so a touch outside can dismiss it.
            int width = (int)UIUtility.PointsToPixels(240.0f);
            int height = (int)UIUtility.PointsToPixels(240.0f);
            PopupWindow popup = new PopupWindow(rootView, width, height)
            {
                Focusable = true,
                OutsideTouchable = true
            };
            // A transparent background leaves only the inflated layout visible.
            popup.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
            popup.ShowAtLocation(this.rotateView, GravityFlags.Center, 0, 0);
        }

        private void HandleScaleIconTapped()
        {
            int width = (int)UIUtility.PointsToPixels(170.0f);
            int height = (int)UIUtility.PointsToPixels(170.0f);

            ViewGroup rootView =
                View.Inflate(this.Context, Resource.Layout.DoodleOptionsScale, null) as ViewGroup;
            PopupWindow popup = new PopupWindow(rootView, width, height)
            {
                Focusable = true,
                OutsideTouchable = true
            };
            popup.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
            popup.ShowAtLocation(this.scaleView, GravityFlags.Center, 0, 0);

            // One (x, y) pair per child index of the scale layout: -1 shrinks that axis by 5%, +1
            // grows it by 5% and 0 leaves it as it is. Example: index 4 reads entries 8 and 9,
            // both +1, giving 1.05 on each axis; index 8 gives 1.0 on both.
            float[] multipliers = new[]
            {
                -1.0f, -1.0f,    0.0f, -1.0f,    +1.0f, -1.0f,
                +1.0f,  0.0f,    +1.0f, +1.0f,    0.0f, +1.0f,
                -1.0f, +1.0f,    -1.0f,  0.0f,    0.0f,  0.0f
            };
            for (int i = 0; i < rootView.ChildCount; i++)
            {
                // The table is indexed by child position, so children that are not buttons still
                // take a slot.
                ImageButton child = rootView.GetChildAt(i) as ImageButton;
                if (child != null)
                {
                    int iCopy = i; // C# closure (shallow) compat with EventHandler
                    child.Click += (sender, e) =>
                    {
                        float scaleMultiplierWidth = 1.0f + (0.05f * multipliers[iCopy * 2]);
                        float scaleMultiplierHeight = 1.0f + (0.05f * multipliers[(iCopy * 2) + 1]);
                        this.AdjustScale(scaleMultiplierWidth, scaleMultiplierHeight);
                    };
                }
            }
        }

        private void MoreViewTapped()
        {
            // Option 0 moves this doodle above the next doodle sibling, option 1 removes it, and
            // any other choice does nothing.
            UIUtility.ShowOptions
            (
                null,
                (opt) =>
                {
                    if (opt == 0)
                    {
                        // move up one item
                        ViewGroup parent = this.Parent as ViewGroup;
                        if (parent != null)
                        {
                            // Later children draw on top, so this scans upward for the next
                            // RotateScaleMoveView. Example: [this, B, C] with only C a doodle
                            // becomes [B, C, this], because the insert index is read after
                            // removal. With no later doodle nothing changes.
                            for (int i = parent.IndexOfChild(this) + 1; i < parent.ChildCount; i++)
                            {
                                View child = parent.GetChildAt(i);
                                if (child != this && child is RotateScaleMoveView)
                                {
                                    parent.RemoveView(this);
                                    parent.AddView(this, parent.IndexOfChild(child) + 1);
                                    break;
                                }
                            }
                        }
                    }
                    else if (opt == 1)
                    {
                        UIUtility.RemoveFromParent(this);
                    }
                },
                Resources.GetString (Resource.String.MoveUp),
                Resources.GetString (Resource.String.PhotoToolsRemoveDoodle),
                Resources.GetString (Resource.String.Cancel)
            );
        }

        private void Initialize()
        {
            // Base icon size before the fitScale adjustment in OnLayout.
            int iconSize = (int)UIUtility.PointsToPixels(54.0f);

            overlayView = new OverlayView(this);
            overlayView.SetBackgroundResource(Resource.Drawable.Border);
            // Added before the icons so the icons draw above the border and dots.
            this.AddView(overlayView);

            rotateView = new ImageViewWithGesture(this.Context);
            rotateView.SetImageResource(Resource.Drawable.ResizeRotateDoodleIcon);
            rotateView.SetScaleType(ImageView.ScaleType.CenterInside);
            this.AddView(rotateView);
            rotateView.LayoutParameters = new ViewGroup.LayoutParams(iconSize, iconSize);

            scaleView = new ImageViewWithGesture(this.Context);
            scaleView.SetImageResource(Resource.Drawable.ScaleDoodleIcon);
            scaleView.SetScaleType(ImageView.ScaleType.CenterInside);
            this.AddView(scaleView);
            scaleView.LayoutParameters = new ViewGroup.LayoutParams(iconSize, iconSize);

            editView = new ImageViewWithGesture(this.Context);
            editView.SetImageResource(Resource.Drawable.MoreView);
            editView.SetScaleType(ImageView.ScaleType.CenterInside);
            this.AddView(editView);
            editView.LayoutParameters = new ViewGroup.LayoutParams(iconSize, iconSize);
            editView.Gestures = new GestureRecognizer[] { editViewTapGesture };

            editViewTapGesture.Updated += (GestureRecognizer gesture, System.Collections.Generic.ICollection<GestureTouch> touches) =>
            {
                if (editViewTapGesture.State == GestureRecognizerState.Ended)
                {
                    MoreViewTapped();
                }
            };

            panGesture.Updated += (gesture, touches) =>
            {
                // At the start the first touch sets panX and panY, the start point decides between
                // moving and resizing, and the view comes to the front.
                if (panGesture.State == GestureRecognizerState.Began)
                {
                    GestureTouch firstTouch = touches.First();
                    panX = firstTouch.ScreenX;
                    panY = firstTouch.ScreenY;
                    CheckForPanToStartResizeBounds();
                    this.BringToFront();
                }
                else if (panGesture.State == GestureRecognizerState.Executing)
                {
                    GestureTouch firstTouch = touches.First();
                    HandlePan(firstTouch);
                }
                else if (panGesture.State == GestureRecognizerState.Ended)
                {
                    // Clearing the multipliers makes the next pan move the view unless it also
                    // starts on a dot.
                    resizeXMultiplier = resizeYMultiplier = 0.0f;
                }
            };
            panGesture.MaximumNumberOfTouchesToTrack = 2; // prevent zoom and rotate gesture conflicts
            panGesture.PlatformSpecificView = this;

            scaleGesture.Updated += (gesture, touches) =>
            {
                if (scaleGesture.State == GestureRecognizerState.Executing)
                {
                    // A pinch scales both axes by the same factor.
                    this.AdjustScale(scaleGesture.ScaleMultiplier, scaleGesture.ScaleMultiplier);
                }
            };
            scaleGesture.PlatformSpecificView = this;

            rotateGesture.Updated += (gesture, touches) =>
            {
                if (rotateGesture.State == GestureRecognizerState.Executing)
                {
                    this.AdjustRotation(rotateGesture.RotationDegreesDelta);
                }
            };
            rotateGesture.PlatformSpecificView = this;

            oneTouchRotateGesture.Updated += (gesture, touches) =>
            {
                if (oneTouchRotateGesture.State == GestureRecognizerState.Executing)
                {
                    this.AdjustRotation(oneTouchRotateGesture.RotationDegreesDelta);
                }
            };
            
            rotateViewTapGesture.Updated += (gesture, touches) =>
            {
                if (rotateViewTapGesture.State == GestureRecognizerState.Ended)
                {
                    HandleRotateIconTapped();
                }
            };

            // The rotate and scale icons each drive a one-finger gesture plus a tap that opens the
            // matching popup.
            oneTouchRotateGesture.PlatformSpecificView = rotateView;
            rotateViewTapGesture.PlatformSpecificView = rotateView;
            rotateView.Gestures = new GestureRecognizer[] { oneTouchRotateGesture, rotateViewTapGesture };

            oneTouchScaleGesture.Updated += (gesture, touches) =>
            {
                if (oneTouchScaleGesture.State == GestureRecognizerState.Executing)
                {
                    this.AdjustScale(oneTouchScaleGesture.ScaleMultiplier, oneTouchScaleGesture.ScaleMultiplier);
                }
            };

            scaleViewTapGesture.Updated += (gesture, touches) =>
            {
                if (scaleViewTapGesture.State == GestureRecognizerState.Ended)
                {
                    HandleScaleIconTapped();
                }
            };

            oneTouchScaleGesture.PlatformSpecificView = scaleView;
            scaleViewTapGesture.PlatformSpecificView = scaleView;
            scaleView.Gestures = new GestureRecognizer[] { oneTouchScaleGesture, scaleViewTapGesture };

            // Pan, pinch and two-finger rotate may run together; the one-touch icon recognizers
            // are not linked to them.
            panGesture.AllowSimultaneousExecution(scaleGesture);
            panGesture.AllowSimultaneousExecution(rotateGesture);
            scaleGesture.AllowSimultaneousExecution(rotateGesture);

            tapGesture.Updated += (gesture, touches) =>
            {
                if (tapGesture.State == GestureRecognizerState.Ended)
                {
                    this.BringToFront();
                    Tapped?.Invoke(this, EventArgs.Empty);
                }
            };

            // Lets content that is scaled, translated or resized past this view's bounds still
            // draw.
            SetClipChildren(false);

            gestures = new GestureRecognizer[]
            {
                panGesture, scaleGesture, rotateGesture, oneTouchRotateGesture,
                oneTouchScaleGesture, tapGesture, editViewTapGesture
            };
        }

        /// <summary>
        /// Layout recomputes the icon sizes from the new fitScale.
        /// </summary>
        private void UpdateFromFitScale()
        {
            this.RequestLayout();
        }

        #endregion

        #region Overrides

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The view's own size comes straight from LayoutParameters, whatever the parent's
            // specs say; children are then measured with the parent's specs.
            SetMeasuredDimension(this.LayoutParameters.Width, this.LayoutParameters.Height);
            MeasureChildren(widthMeasureSpec, heightMeasureSpec);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Icon sizes are divided by fitScale; for example a 150-pixel icon at fitScale 0.5 is
            // laid out 300 pixels wide.
            float invertFitScale = (this.fitScale <= 0.0f ? 1.0f : 1.0f / this.fitScale);
            int width, height;

            if (rotateView.Visibility != ViewStates.Gone)
            {
                width = (int)(rotateView.LayoutParameters.Width * invertFitScale);
                height = (int)(rotateView.LayoutParameters.Height * invertFitScale);
                // The rotate icon goes bottom-left, the scale icon bottom-right and the edit icon
                // top-right.
                rotateView.Layout(0, this.LayoutParameters.Height - height, width, this.LayoutParameters.Height);
            }

            if (scaleView.Visibility != ViewStates.Gone)
            {
                width = (int)(scaleView.LayoutParameters.Width * invertFitScale);
                height = (int)(scaleView.LayoutParameters.Height * invertFitScale);
                scaleView.Layout
                (
                    this.LayoutParameters.Width - width,
                    this.LayoutParameters.Height - height,
                    this.LayoutParameters.Width,
                    this.LayoutParameters.Height
                );
            }

            if (editView.Visibility != ViewStates.Gone)
            {
                width = (int)(editView.LayoutParameters.Width * invertFitScale);
                height = (int)(editView.LayoutParameters.Height * invertFitScale);
                editView.Layout(this.LayoutParameters.Width - width, 0, this.LayoutParameters.Width, height);
            }

            // Centers the content: a 400-pixel frame with scaleWidth 300 gives an xOffset of 50.
            float xOffset = (this.LayoutParameters.Width - this.scaleWidth) * 0.5f;
            float yOffset = (this.LayoutParameters.Height - this.scaleHeight) * 0.5f;
            if (contentView != null)
            {
                contentView.Layout(0, 0, (int)scaleWidth, (int)scaleHeight);
                // When the content carries the pan translation itself, its translation is left
                // alone so layout does not overwrite the pan.
                if (!TransformUsesContentView)
                {
                    contentView.TranslationX = xOffset;
                    contentView.TranslationY = yOffset;
                }
            }
            overlayView.Layout(0, 0, this.LayoutParameters.Width, this.LayoutParameters.Height);
        }

        public override void GetHitRect(Rect outRect)
        {
            // Merges the content's hit rectangle, shifted by this view's translation, into the
            // base rectangle so touches on content reaching past the frame still count.
            base.GetHitRect(outRect);
            if (ContentView != null)
            {
                Rect contentRect = new Rect();
                ContentView.GetHitRect(contentRect);
                contentRect.Offset((int)this.TranslationX, (int)this.TranslationY);
                outRect.Union(contentRect);
            }
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Base dispatch runs first so the icons see the event, then the four container
            // recognizers; returning true keeps the whole touch sequence coming here.
            base.DispatchTouchEvent(e);
            this.ProcessMotionEvent(panGesture, e);
            this.ProcessMotionEvent(scaleGesture, e);
            this.ProcessMotionEvent(rotateGesture, e);
            this.ProcessMotionEvent(tapGesture, e);
            return true;
        }

        #endregion
    }
}
