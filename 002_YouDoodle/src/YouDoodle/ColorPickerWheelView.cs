/*
 * Lets the user edit a SelectedColor by hue, saturation and brightness, using a hue/saturation
 * plane, two gradient bars and a six-digit hex field. Pan gestures on the plane and the bars set
 * the three HSB fields, which are turned into the RGB colour. The preview, bubble marker,
 * crosshairs, bar gradients and text are then redrawn. Typed hex and a newly assigned Color go the
 * other way: the RGB colour is read back into HSB before the same redraw. Initialize must run
 * first, because every other method uses the views it looks up.
 */
using System;

using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Gestures;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class ColorPickerWheelView : ModalView, IColorChooser
    {
        /// <summary>
        /// The touch handlers clamp hue, saturation and brightness to 0..1.
        /// </summary>
        private float hue;
        private float saturation;
        private float brightness;
        private SelectedColor color;
        private EditText rgbTextField;
        private View previewView;
        private ImageView hueImageView;
        private ColorPickerGradientView brightnessImageView;
        private ImageView brightnessCrossHair;
        private ColorPickerGradientView saturationImageView;
        private ImageView saturationCrossHair;
        private ColorPickerIndividualColorView bubbleView;
        /// <summary>
        /// False while code itself writes the text field, so that write is not parsed back as user
        /// input.
        /// </summary>
        private bool listenForTextChanges = true;

        private void CreateGestures()
        {
            PanGestureRecognizer hueGesture = new PanGestureRecognizer();
            hueGesture.Updated += (gesture, touches) =>
            {
                // Only the hue plane checks the state and updates just while Executing. The two
                // bars update on every Updated event.
                if (gesture.State == GestureRecognizerState.Executing)
                {
                    UpdateStateFromHuePosition(hueGesture.FocusX, hueGesture.FocusY);
                }
            };
            hueImageView.Touch += (object sender, View.TouchEventArgs e) =>
            {
                hueImageView.ProcessMotionEvent(hueGesture, e.Event);
                // Marking the event handled keeps the following touch events coming to this view.
                e.Handled = true;
            };

            PanGestureRecognizer brightnessGesture = new PanGestureRecognizer();
            brightnessGesture.Updated += (gesture, touches) =>
            {
                UpdateStateFromBrightnessPosition(brightnessGesture.FocusX);
            };
            brightnessImageView.Touch += (object sender, View.TouchEventArgs e) =>
            {
                brightnessImageView.ProcessMotionEvent(brightnessGesture, e.Event);
                e.Handled = true;
            };

            PanGestureRecognizer saturationGesture = new PanGestureRecognizer();
            saturationGesture.Updated += (gesture, touches) =>
            {
                UpdateStateFromSaturationPosition(saturationGesture.FocusX);
            };
            saturationImageView.Touch += (object sender, View.TouchEventArgs e) =>
            {
                saturationImageView.ProcessMotionEvent(saturationGesture, e.Event);
                e.Handled = true;
            };
        }

        private void UpdateStateFromHuePosition(float x, float y)
        {
            // X picks the hue and Y picks the saturation, with full saturation at the top. On a
            // 300 by 200 plane, a touch at (150, 50) gives hue 0.5 and saturation 1 − 50/200 =
            // 0.75. Touches outside the view clamp to its edges.
            hue = Math.Max(0.0f, Math.Min(1.0f, x / hueImageView.Width));
            saturation = Math.Max(0.0f, Math.Min(1.0f, 1.0f - (y / hueImageView.Height)));
            UpdateStateFromCurrentColor(true);
        }
        private void UpdateStateFromBrightnessPosition(float x)
        {
            // The bar's width maps to 0..1, so x = 50 on a 200 wide bar gives 0.25. Saturation
            // uses the same mapping and also moves the plane's marker vertically.
            brightness = Math.Max(0.0f, Math.Min(1.0f, (x / brightnessImageView.Width)));
            UpdateStateFromCurrentColor(true);
        }
        private void UpdateStateFromSaturationPosition(float x)
        {
            saturation = Math.Max(0.0f, Math.Min(1.0f, (x / saturationImageView.Width)));
            UpdateStateFromCurrentColor(true);
        }
        private void UpdateStateFromCurrentColor(bool setText)
        {
            // With setText true, the HSB fields are the source and HSBToRGB is called with them.
            // With false, the RGB colour is used as it stands.
            if (setText)
            {
                this.color.Color.HSBToRGB(hue, saturation, brightness);
            }
            Android.Graphics.Color c = new Android.Graphics.Color(color.Color.Red, color.Color.Green, color.Color.Blue, color.Color.Alpha);

            // Skipped when the preview's Java peer handle is zero.
            if (previewView.Handle != IntPtr.Zero)
            {
                previewView.SetBackgroundColor(c);
            }

            bubbleView.Color = color;
            var p = bubbleView.LayoutParameters as RelativeLayout.LayoutParams;
            // The bubble sits at the hue/saturation point, shifted back by 0.375 of its size. With
            // a 300 wide plane, hue 0.5 and a 40 wide bubble, x = 150 − 15 = 135. The negative
            // right and bottom margins equal the bubble's size.
            var x = ((int)(hueImageView.Width * this.hue)) - (int)(p.Width * 0.375f);
            var y = ((int)((1.0f - this.saturation) * hueImageView.Height)) - (int)(p.Height * 0.375f);
            p.SetMargins(x, y, -p.Width, -p.Height);
            (bubbleView.Parent as View).RequestLayout();

            if (setText)
            {
                // The comparison ignores case, so text already showing this colour, such as
                // ff8000, is not rewritten.
                if (!this.color.Color.RGB.ToString("X6").Equals(rgbTextField.Text, StringComparison.OrdinalIgnoreCase))
                {
                    // The flag keeps the TextChanged handler from parsing this write, and the
                    // caret is put back after the text is replaced.
                    listenForTextChanges = false;
                    var selectionStart = rgbTextField.SelectionStart;
                    rgbTextField.Text = this.color.Color.RGB.ToString("X6");
                    rgbTextField.SetSelection(selectionStart);
                    listenForTextChanges = true;
                }
            }
            UpdateGradients(c);
        }
        private void UpdateGradients(Android.Graphics.Color color)
        {
            var p = brightnessCrossHair.LayoutParameters as RelativeLayout.LayoutParams;
            // Keeps the crosshair inside its bar. On a 200 wide bar with a 20 wide crosshair,
            // brightness 1 gives min(180, 200) = 180.
            p.LeftMargin = Math.Min(brightnessImageView.Width - brightnessCrossHair.Width, (int)(brightnessImageView.Width * brightness));
            (brightnessImageView.Parent as View).RequestLayout();

            p = saturationCrossHair.LayoutParameters as RelativeLayout.LayoutParams;
            p.LeftMargin = Math.Min(saturationImageView.Width - saturationCrossHair.Width, (int)(saturationImageView.Width * saturation));
            (saturationCrossHair.Parent as View).RequestLayout();

            // HSVToColor takes hue in degrees, hence the 360 scale. The brightness bar runs from
            // value 0 to 1 at the current hue and saturation. The saturation bar runs from none to
            // full at the current brightness.
            float h = hue * 360.0f;
            Android.Graphics.Color leftColor = Android.Graphics.Color.HSVToColor(new float[] { h, saturation, 0.0f });
            Android.Graphics.Color rightColor = Android.Graphics.Color.HSVToColor(new float[] { h, saturation, 1.0f });
            Android.Graphics.Color topColor = Android.Graphics.Color.HSVToColor(new float[] { h, 0.0f, brightness });
            Android.Graphics.Color bottomColor = Android.Graphics.Color.HSVToColor(new float[] { h, 1.0f, brightness });
            brightnessImageView.StartColor = leftColor;
            brightnessImageView.EndColor = rightColor;
            saturationImageView.StartColor = topColor;
            saturationImageView.EndColor = bottomColor;
        }
        private void TrySetColorFromTextBox()
        {
            int value;
            // Only exactly six hex digits are accepted. Shorter or invalid text leaves the colour
            // unchanged while the user is still typing.
            if (rgbTextField.Text.Length == 6 && int.TryParse(rgbTextField.Text, System.Globalization.NumberStyles.AllowHexSpecifier, null, out value))
            {
                // The value is split into bytes and alpha is always 255, so FF8000 gives red 255,
                // green 128 and blue 0.
                color.Color = new DigitalRubyShared.Color((byte)((value & 0xff0000) >> 16), (byte)((value & 0xff00) >> 8), (byte)((value & 0xff)), 255);
                // setText false leaves the field as the user typed it.
                OnColorChanged(false);
            }
        }
        private void OnColorChanged(bool setText)
        {
            // HSB is rebuilt from the RGB colour first, so the markers and gradients drawn next
            // match it.
            color.Color.GetHSB(out this.hue, out this.saturation, out this.brightness);
            UpdateStateFromCurrentColor(setText);
        }

        protected override void Initialize(int layoutId)
        {
            // The base always gets this view's own layout, whatever layoutId holds. The lookups
            // below need that layout to be inflated.
            base.Initialize(Resource.Layout.ColorPickerWheelView);
            rgbTextField = UIUtility.FindViewByIdRecursive<EditText>(this, Resource.Id.ColorPickerWheelViewRGBEditText);
            rgbTextField.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                if (listenForTextChanges)
                {
                    TrySetColorFromTextBox();
                }
            };
            rgbTextField.EditorAction += (object sender, TextView.EditorActionEventArgs e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    rgbTextField.HideKeyboard();
                }
            };
            previewView = UIUtility.FindViewByIdRecursive<View>(this, Resource.Id.ColorPickerWheelViewPreview);
            hueImageView = UIUtility.FindViewByIdRecursive<ImageView>(this, Resource.Id.ColorPickerWheelViewHueImage);
            bubbleView = UIUtility.FindViewByIdRecursive<ColorPickerIndividualColorView>(this, Resource.Id.ColorPickerWheelViewBubbleView);
            brightnessImageView = UIUtility.FindViewByIdRecursive<ColorPickerGradientView>(this, Resource.Id.ColorPickerWheelViewBrightnessImage);
            brightnessCrossHair = UIUtility.FindViewByIdRecursive<ImageView>(this, Resource.Id.ColorPickerWheelViewBrightnessCrossHair);
            saturationImageView = UIUtility.FindViewByIdRecursive<ColorPickerGradientView>(this, Resource.Id.ColorPickerWheelViewSaturationImage);
            saturationCrossHair = UIUtility.FindViewByIdRecursive<ImageView>(this, Resource.Id.ColorPickerWheelViewSaturationCrossHair);
            titleLabel.Text = Context.Resources.GetString(Resource.String.EditColor);
            // Gestures are attached last, because they subscribe to the views found above.
            CreateGestures();
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            if (changed)
            {
                // After a layout change, the markers and gradients are recomputed 150 ms later on
                // the UI thread. setText is false, so neither the colour nor the text is touched.
                UIUtility.RunOnUIThreadWithDelay(150, () =>
                {
                    UpdateStateFromCurrentColor(false); // needed when we get a resize of the modal view
                });
            }
        }
        protected override void OnDismiss(bool cancel)
        {
            // Runs on cancel as well as on confirm.
            rgbTextField.HideKeyboard();
        }

        public ColorPickerWheelView(Context context) : base(context)
        {
        }
        public ColorPickerWheelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
        public ColorPickerWheelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public SelectedColor Color
        {
            get
            {
                return color;
            }
            set
            {
                // Only a value that differs by != is applied. The assigned object itself is
                // changed: its ColorIndex becomes 0 and its CustomFileName is cleared. The text
                // field is then refreshed.
                if (color != value)
                {
                    this.color = value;
                    this.color.ColorIndex = 0;
                    this.color.CustomFileName = null;
                    OnColorChanged(true);
                }
            }
        }
    }
}
