/*
 * Builds a composite control that lays out a caption, a value label, a CustomSlider and an
 * optional CircleView preview by hand. Slider moves go through UpdateText, which formats the label
 * with its suffix and sets the preview radius to half the value, and then raise this control's
 * ValueChanged. SetRange sets the limits and the preview's MaxRadius together. SetValueNoEvent
 * updates the slider and the label without raising the event.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.digitalruby.youdoodle
{
    public class SliderWithText : ViewGroup
    {
        private void UpdateText()
        {
            if (sliderValueView != null)
            {
                if (this.IsInteger)
                {
                    // Integer mode truncates the value, so 12.7 shows as "12 px."; otherwise it
                    // shows "12.70 px.".
                    sliderValueView.Text = ((int)Value).ToString() + (textSuffix ?? string.Empty);
                }
                else
                {
                    sliderValueView.Text = Value.ToString("0.00") + (textSuffix ?? string.Empty);
                }
            }
            if (circleView.Visibility != ViewStates.Gone)
            {
                // The value is treated as a diameter, so the preview radius is half of it, in step
                // with the MaxRadius set in SetRange.
                circleView.Radius = Value * 0.5f;
            }
        }

        private void Initialize(IAttributeSet attrs)
        {
            TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.SliderWithText);
            string captionText = a.GetString(Resource.Styleable.SliderWithText_caption);
            bool showCircle = a.GetBoolean(Resource.Styleable.SliderWithText_showCircle, true);
            // When an attribute is missing, the circle defaults to shown and integer mode to off.
            this.IsInteger = a.GetBoolean(Resource.Styleable.SliderWithText_integerValue, false);
            a.Recycle();

            // The field is still null during construction, so the suffix always starts as " px."
            // until TextSuffix is set.
            if (string.IsNullOrWhiteSpace(textSuffix))
            {
                textSuffix = " px.";
            }

            captionView = new TextView(Context);
            sliderView = new CustomSlider(Context);
            sliderValueView = new TextView(Context);
            circleView = new CircleView(Context);
            // Children draw in the order they are added, so the circle preview is drawn over the
            // other views.
            AddView(captionView);
            AddView(sliderValueView);
            AddView(sliderView);
            AddView(circleView);
            if (!showCircle)
            {
                circleView.Visibility = ViewStates.Gone;
            }

            // Slider-driven changes update the label first, so ValueChanged handlers see the new
            // text and Value.
            sliderView.ValueChanged += (sender, e) => { UpdateText(); ValueChanged?.Invoke(this, EventArgs.Empty); };
            captionView.SetBackgroundColor(Color.Transparent);
            captionView.Text = captionText ?? Context.Resources.GetString(Resource.String.ApplyToAll);
            sliderValueView.SetBackgroundColor(Color.Transparent);

            // The default range is 1 to 300, starting at 3, and the circle's MaxRadius becomes
            // 150.
            SetRange(1.0f, 300.0f, 3.0f);
        }

        /// <summary>
        /// AddView gives each child default layout params, so LayoutParameters is not null here.
        /// These are kept equal to the assigned bounds.
        /// </summary>
        private void LayoutView(View v, int l, int t, int r, int b)
        {
            v.Left = l;
            v.Top = t;
            v.Right = r;
            v.Bottom = b;
            v.LayoutParameters.Width = r - l;
            v.LayoutParameters.Height = b - t;
            v.Layout(l, t, r, b);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int width = r - l;
            int height = b - t;
            int padding = UIUtility.LeftMargin;
            int yPadding = padding;

            // The caption's right edge is a fixed 110 points from the control's left edge, not
            // from the padding. The value label starts 4 points after the caption and runs to the
            // full width.
            LayoutView(captionView, padding, yPadding, (int)UIUtility.PointsToPixels(110.0f), (int)UIUtility.PointsToPixels(38.0f));
            LayoutView(sliderValueView, captionView.Right + (int)UIUtility.PointsToPixels(4.0f), captionView.Top, width, captionView.Bottom);

            if (circleView.Visibility != ViewStates.Gone)
            {
                // With the circle shown, the slider leaves 110 points free on the right, and the
                // circle takes the rightmost 106 points at full height.
                LayoutView(sliderView, 0, (int)UIUtility.PointsToPixels(36.0f), width - (int)UIUtility.PointsToPixels(110.0f), (int)UIUtility.PointsToPixels(70.0f));
                LayoutView(circleView, width - (int)UIUtility.PointsToPixels(106.0f), 0, width, height);
            }
            else
            {
                LayoutView(sliderView, 0, (int)UIUtility.PointsToPixels(36.0f), width, (int)UIUtility.PointsToPixels(70.0f));
            }
        }

        public SliderWithText(Context context) : base(context)
        {
            Initialize(null);
        }

        public SliderWithText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs);
        }

        public SliderWithText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs);
        }

        public void SetRange(float minValue, float maxValue, float value)
        {
            sliderView.MinimumValue = minValue;
            sliderView.MaximumValue = maxValue;
            sliderView.Value = value;
            circleView.MaxRadius = MaximumValue * 0.5f;
        }

        /// <summary>
        /// Returns true only when the value differed and the label was updated. ValueChanged is not
        /// raised.
        /// </summary>
        public bool SetValueNoEvent(float value)
        {
            if (value != sliderView.Value)
            {
                sliderView.SetValueNoEvent(value);
                UpdateText();

                return true;
            }

            return false;
        }

        public float MinimumValue
        {
            get { return sliderView.MinimumValue; }
        }

        public float MaximumValue
        {
            get { return sliderView.MaximumValue; }
        }

        /// <summary>
        /// The setter raises ValueChanged itself, and only when the value changes.
        /// </summary>
        public float Value
        {
            get { return sliderView.Value; }
            set
            {
                if (value != sliderView.Value)
                {
                    sliderView.Value = value;
                    UpdateText();
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public CircleView CircleView { get { return circleView; } }

        public string Caption
        {
            get { return captionView.Text; }
            set { captionView.Text = value; }
        }

        public string TextSuffix
        {
            get { return textSuffix; }
            set
            {
                if (value != textSuffix)
                {
                    textSuffix = value;
                    UpdateText();
                }
            }
        }

        public float DefaultValue
        {
            get { return sliderView.DefaultValue; }
            set { sliderView.DefaultValue = value; }
        }

        /// <summary>
        /// Affects only how the label is formatted, not the slider's value.
        /// </summary>
        public bool IsInteger { get; set; }

        public event EventHandler ValueChanged;

        private CustomSlider sliderView;
        private TextView captionView;
        private TextView sliderValueView;
        private CircleView circleView;
        private string textSuffix;
    }
}
