/*
 * A horizontal slider view that draws a track, a round thumb and minus and plus marks, and keeps
 * its value clamped between a minimum and a maximum. A pan that starts near the thumb drags it. A
 * single tap near the left or right edge shrinks or grows the value by five percent. A double tap
 * in the middle resets it to DefaultValue, and a triple tap in the middle opens a number prompt.
 * The double tap waits for the triple tap to fail. All changes go through the Value setter, which
 * raises ValueChanged only when clamping leaves a different number; SetValueNoEvent updates
 * silently.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Views;
using Android.Util;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.Runtime;
using Android.Widget;
using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    public class CustomSlider : View
    {
        /// <summary>
        /// Serves as both the horizontal inset of the track from each padded edge and the radius of
        /// the thumb.
        /// </summary>
        private float trackPadding = UIUtility.PointsToPixels(16.0f);
        private float value;
        private float minimumValue;
        private float maximumValue;
        private float thumbWiggleRoom;
        private readonly Rect scrollViewRect = new Rect();
        /// <summary>
        /// The width of the edge zones at each end; single taps there step the value, and double
        /// and triple taps there are ignored.
        /// </summary>
        private readonly float plusMinusOffset = UIUtility.PointsToPixels(60.0f);
        private readonly float plusMinusLen = UIUtility.PointsToPixels(4.0f);
        /// <summary>
        /// Holds three line segments as x0, y0, x1, y1 groups: a minus at the left end, then the
        /// horizontal and vertical strokes of a plus at the right end. It stays null until the
        /// first size change.
        /// </summary>
        private float[] plusMinusLines;

        internal readonly TapGestureRecognizer tapGesture = new TapGestureRecognizer();
        internal readonly TapGestureRecognizer doubleTapGesture = new TapGestureRecognizer();
        internal readonly TapGestureRecognizer tripleTapGesture = new TapGestureRecognizer();
        private readonly PanGestureRecognizer panGesture = new PanGestureRecognizer();
        private void UpdateValueFromX(float x)
        {
            // ignore bad layouts
            if (TrackWidth < 1.0f)
            {
                return;
            }

            // clamp the value
            x = Math.Min(Math.Max(PaddingLeft + trackPadding, x), Width - PaddingRight - trackPadding);
            // Example: width 300, no padding and trackPadding 20 give TrackWidth 260; x = 150
            // gives percent (150 - 20) / 260 = 0.5, and with a range of 0 to 10 the value becomes
            // 5.
            float percent = (x - trackPadding - PaddingLeft) / TrackWidth;
            Value = minimumValue + (Range * percent);
        }
        private void UpdateTapGesture()
        {
            if (tapGesture.State == GestureRecognizerState.Ended)
            {
                // The steps are proportional, so a value of 4 becomes 3.8 on the left or 4.2 on
                // the right, and the setter clamps the result to the range.
                if (tapGesture.TapX < plusMinusOffset)
                {
                    Value *= 0.95f;
                }
                else if (tapGesture.TapX > Width - plusMinusOffset)
                {
                    Value *= 1.05f;
                }
            }
        }
        private void UpdatePanGesture()
        {
            if (panGesture.State == GestureRecognizerState.Began)
            {
                float x = this.ValueX;
                float panX = panGesture.FocusX;
                // A pan that begins farther than thumbWiggleRoom from the thumb centre is reset,
                // so dragging elsewhere on the track never makes the thumb jump.
                if (panX < x - thumbWiggleRoom || panX > x + thumbWiggleRoom)
                {
                    panGesture.Reset();
                }
                else
                {
                    // The thumb is highlighted while dragged and returns to its normal colour when
                    // the pan ends.
                    ThumbPaint.Color = Color.DarkSlateBlue;
                    this.Invalidate();
                }
            }
            else if (panGesture.State == GestureRecognizerState.Executing)
            {
                UpdateValueFromX(panGesture.FocusX);
            }
            else if (panGesture.State == GestureRecognizerState.Ended)
            {
                ThumbPaint.Color = Color.CornflowerBlue;
                this.Invalidate();
            }
        }
        private void HandleDoubleTap()
        {
            Value = DefaultValue;
        }
        private void HandleTripleTap()
        {
            // The prompt text is filled with the current minimum and maximum, and the entered
            // number is applied through Value, so it is clamped and raises ValueChanged.
            UIUtility.AskForNumber(string.Format(Context.Resources.GetString(Resource.String.CustomSliderMinMaxRange), MinimumValue, MaximumValue), MinimumValue, MaximumValue, Value, (float result) =>
            {
                Value = result;
            });
        }
        private void Initialize()
        {
            // The defaults are a range of 0 to 10 and a value of 1; DefaultValue stays 0 unless it
            // is set.
            minimumValue = 0.0f;
            maximumValue = 10.0f;
            value = 1.0f;
            TrackPaint = new Paint(PaintFlags.AntiAlias)
            {
                StrokeWidth = (int)UIUtility.PointsToPixels(4.0f),
                Color = Color.LightSteelBlue
            };
            TrackPaint.SetStyle(Paint.Style.Stroke);
            ThumbPaint = new Paint(PaintFlags.AntiAlias)
            {
                Color = Color.CornflowerBlue
            };
            ThumbPaint.SetStyle(Paint.Style.Fill);
            // The touch zone around the thumb reaches four thumb radii to each side.
            thumbWiggleRoom = trackPadding * 4;

            tapGesture.PlatformSpecificView = this;
            tapGesture.Updated += (GestureRecognizer gesture, ICollection<GestureTouch> touches) =>
            {
                UpdateTapGesture();
            };

            panGesture.PlatformSpecificView = this;
            panGesture.Updated += (GestureRecognizer gesture, ICollection<GestureTouch> touches) =>
            {
                UpdatePanGesture();
            };

            // A double tap must wait for a possible triple tap to fail, so three taps reset
            // nothing and only open the prompt.
            doubleTapGesture.RequireGestureRecognizerToFail = tripleTapGesture;
            doubleTapGesture.PlatformSpecificView = this;
            doubleTapGesture.NumberOfTapsRequired = 2;
            // Single taps are recognized alongside the multi-tap gestures, so a double tap near
            // the centre also reports single taps; these change nothing because UpdateTapGesture
            // acts only in the edge zones.
            doubleTapGesture.AllowSimultaneousExecution(tapGesture);
            doubleTapGesture.Updated += (GestureRecognizer gesture, ICollection<GestureTouch> touches) =>
            {
                if (gesture.State == GestureRecognizerState.Ended)
                {
                    if (doubleTapGesture.TapX >= plusMinusOffset && doubleTapGesture.TapX <= Width - plusMinusOffset)
                    {
                        HandleDoubleTap();
                    }
                }
            };

            tripleTapGesture.PlatformSpecificView = this;
            tripleTapGesture.NumberOfTapsRequired = 3;
            tripleTapGesture.AllowSimultaneousExecution(tapGesture);
            tripleTapGesture.Updated += (GestureRecognizer gesture, ICollection<GestureTouch> touches) =>
            {
                if (gesture.State == GestureRecognizerState.Ended)
                {
                    if (tripleTapGesture.TapX >= plusMinusOffset && tripleTapGesture.TapX <= Width - plusMinusOffset)
                    {
                        HandleTripleTap();
                    }
                }
            };
        }
        private float ValueX
        {
            get
            {
                // Gives the thumb centre. Example: PaddingLeft 0, trackPadding 20, TrackWidth 260
                // and Percent 0.25 give x = 20 + 65 = 85.
                return PaddingLeft + trackPadding + (TrackWidth * this.Percent);
            }
        }
        private float TrackWidth
        {
            get
            {
                // The track width excludes the padding and one thumb radius at each end, so the
                // thumb circle stays inside the view at either extreme.
                return Width - trackPadding - trackPadding - PaddingLeft - PaddingRight;
            }
        }
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // The marks sit near the top edge, at one mark length plus 2 pixels down; they are
            // rebuilt here because the plus position depends on the new width w.
            float by = plusMinusLen + 2.0f;
            float x = w;
            plusMinusLines = new float[] {
                trackPadding,
                by,
                trackPadding + plusMinusLen + plusMinusLen,
                by,
                x - plusMinusLen - plusMinusLen - trackPadding,
                by,
                x - trackPadding,
                by,
                x - plusMinusLen - trackPadding,
                by - plusMinusLen,
                x - plusMinusLen - trackPadding,
                by + plusMinusLen
            };
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            float by = Height * 0.5f;
            float x = (float)(trackPadding + PaddingLeft);
            // progress bar
            canvas.DrawLine(x, by, x + this.TrackWidth, by, TrackPaint);
            // thumb bordered circle
            Color thumbColor = ThumbPaint.Color;
            // The thumb is drawn twice at the same radius, first as a dark blue outline and then
            // filled. The fill colour is saved and restored so that a drag highlight set by
            // UpdatePanGesture survives the redraw.
            ThumbPaint.Color = Color.DarkBlue;
            ThumbPaint.SetStyle(Paint.Style.Stroke);
            canvas.DrawCircle(this.ValueX, by, trackPadding, ThumbPaint);
            // thumb inner circle
            ThumbPaint.SetStyle(Paint.Style.Fill);
            ThumbPaint.Color = thumbColor;
            canvas.DrawCircle(this.ValueX, by, trackPadding, ThumbPaint);
            // plus / minus
            if (plusMinusLines != null)
            {
                Color trackColor = TrackPaint.Color;
                float trackStrokeWidth = TrackPaint.StrokeWidth;

                TrackPaint.Color = Color.White;
                // The marks are drawn twice, first wide and white and then one point thinner in
                // blue, to give an outlined look. TrackPaint is restored afterwards so the next
                // frame draws the track unchanged.
                TrackPaint.StrokeWidth = Math.Max(1.0f, TrackPaint.StrokeWidth * 0.5f);
                canvas.DrawLines(plusMinusLines, TrackPaint);

                TrackPaint.StrokeWidth -= UIUtility.PointsToPixels(1.0f);
                TrackPaint.Color = Color.Blue;
                canvas.DrawLines(plusMinusLines, TrackPaint);

                TrackPaint.StrokeWidth = trackStrokeWidth;
                TrackPaint.Color = trackColor;
            }
        }
        public override Boolean DispatchTouchEvent(MotionEvent e)
        {
            base.DispatchTouchEvent(e);
            float valueX = this.ValueX;
            // The rectangle spans the thumb's touch zone across the full height and is rebuilt
            // from the current thumb position on every event.
            scrollViewRect.Set((int)(valueX - thumbWiggleRoom), 0, (int)(valueX + thumbWiggleRoom), Height);
            this.ProcessMotionEvent(e, scrollViewRect, tapGesture, panGesture, doubleTapGesture, tripleTapGesture);
            return true;
        }
        public CustomSlider(Context context) : base(context)
        {
            Initialize();
        }
        public CustomSlider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        public CustomSlider(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
        public bool SetValueNoEvent(float value)
        {
            // The value is clamped first and the view redraws only when the clamped result
            // differs, so setting the current value again returns false.
            value = Math.Max(minimumValue, Math.Min(value, maximumValue));
            if (this.value != value)
            {
                this.value = value;
                Invalidate();
                return true;
            }
            return false;
        }
        public event EventHandler ValueChanged;
        public float Value
        {
            get { return value; }
            set
            {
                // The event fires only when SetValueNoEvent reports a real change.
                if (this.SetValueNoEvent(value))
                {
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        public float MinimumValue
        {
            get { return minimumValue; }
            set
            {
                if (value != minimumValue)
                {
                    minimumValue = value;
                    // The current value is re-clamped through Value, so narrowing the range can
                    // raise ValueChanged; for example, raising the minimum to 2 while the value is
                    // 1 moves the value to 2.
                    Value = Math.Max(minimumValue, Math.Min(this.value, maximumValue));
                }
            }
        }
        public float MaximumValue
        {
            get { return maximumValue; }
            set
            {
                if (value != maximumValue)
                {
                    maximumValue = value;
                    Value = Math.Max(minimumValue, Math.Min(this.value, maximumValue));
                }
            }
        }
        public float Percent
        {
            get
            {
                // A zero range returns 1, which puts the thumb at the right end; otherwise, with a
                // range of 0 to 10 and a value of 2.5, it returns 0.25.
                return (minimumValue == maximumValue ? 1.0f : (Math.Abs(minimumValue - value) / this.Range));
            }
        }
        public float Range
        {
            get
            {
                return Math.Abs(minimumValue - maximumValue);
            }
        }
        public Paint TrackPaint { get; private set; }
        public Paint ThumbPaint { get; private set; }
        public float DefaultValue { get; set; }
    }
}
