/*
 * Modal view that edits a ScreenRecorder's options through a resolution spinner, frame-rate and
 * capture-rate sliders and a microphone checkbox. Setting the ScreenRecorder property copies the
 * recorder's current values into the controls, and dismissing without cancel writes the controls
 * back. Cancelling leaves the recorder unchanged. The property setter relies on the controls
 * assigned in Initialize, so it must be set after the view is built.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Console = DigitalRubyShared.Logger;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// The declaration order matters: the spinner lists names in this order, and spinner positions
    /// are cast straight to this enum, so reordering would change which resolution each entry
    /// means.
    /// </summary>
    public enum ScreenRecorderResolution { Resolution_480p, Resolution_720p, Resolution_1080p }

    /// <summary>
    /// Options of the screen recorder, written back to it on OK
    /// </summary>
    public class ScreenRecorderSettings : ModalView
    {
        private ScreenRecorder screenRecorder;
        private Spinner resolution;
        private SliderWithText frameRate;
        private SliderWithText captureRate;
        private CheckBox includeMicrophone;

        /// <summary>
        /// Both sliders are set up the same way: integer values with an " fps" suffix, the circle
        /// view hidden, and SetRange(1, 60, 30).
        /// </summary>
        private SliderWithText SetupSlider(int id, int captionId)
        {
            SliderWithText slider = FindViewById<SliderWithText>(id);
            slider.Caption = Resources.GetString(captionId);
            slider.TextSuffix = " fps";
            slider.IsInteger = true;
            slider.CircleView.Visibility = ViewStates.Gone;
            slider.SetRange(1.0f, 60.0f, 30.0f);
            return slider;
        }

        protected override void Initialize(int layoutId)
        {
            // The layoutId argument is ignored, and this layout is always used.
            base.Initialize(Resource.Layout.ScreenRecorderSettings);
            string[] names = Enum.GetNames(typeof(ScreenRecorderResolution));
            for (int i = 0; i < names.Length; i++)
            {
                // Removes everything up to and including the first underscore, e.g.
                // "Resolution_720p" becomes "720p".
                names[i] = names[i].Substring(names[i].IndexOf('_') + 1);
            }
            resolution = FindViewById<Spinner>(Resource.Id.screenRecorderResolution);
            resolution.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerItem, names);
            frameRate = SetupSlider(Resource.Id.screenRecorderFrameRate, Resource.String.Label_FrameRate);
            captureRate = SetupSlider(Resource.Id.screenRecorderCaptureRate, Resource.String.Label_CaptureRate);
            includeMicrophone = FindViewById<CheckBox>(Resource.Id.screenRecorderIncludeMicrophone);
            // Without a microphone the section is hidden, but the checkbox is still read on
            // dismiss and keeps its current state.
            if (!DigitalRubyShared.DeviceInfo.HasMicrophone)
            {
                FindViewById(Resource.Id.screenRecorderIncludeMicrophoneSection).Visibility = ViewStates.Gone;
            }
        }

        protected override void OnDismiss(bool cancel)
        {
            base.OnDismiss(cancel);
            if (!cancel && screenRecorder != null)
            {
                // With nothing selected, SelectedItemPosition is -1, and Math.Max clamps it to 0,
                // which is Resolution_480p.
                screenRecorder.Resolution = (ScreenRecorderResolution)Math.Max(0, resolution.SelectedItemPosition);
                // Slider values are floats and are truncated toward zero when cast to int.
                screenRecorder.FrameRate = (int)frameRate.Value;
                screenRecorder.CaptureRate = (int)captureRate.Value;
                screenRecorder.IncludeMicrophone = includeMicrophone.Checked;
            }
        }

        public ScreenRecorderSettings(Context context) : base(context) { }

        public ScreenRecorder ScreenRecorder
        {
            get { return screenRecorder; }
            set
            {
                screenRecorder = value;
                if (value != null)
                {
                    // Fills the controls from the recorder, so the view opens showing the
                    // recorder's current settings.
                    resolution.SetSelection((int)value.Resolution);
                    frameRate.SetValueNoEvent(value.FrameRate);
                    captureRate.SetValueNoEvent(value.CaptureRate);
                    includeMicrophone.Checked = value.IncludeMicrophone;
                }
            }
        }
    }
}
