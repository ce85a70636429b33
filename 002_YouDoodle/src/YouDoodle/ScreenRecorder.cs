/*
 * Records the screen into an mp4 in three steps. PrepareRecording asks the user for capture
 * permission. The answer must be passed to StartRecording, which starts ScreenRecorderService,
 * configures a MediaRecorder and mirrors the display into the recorder's surface. StopRecording
 * stops the recorder, deletes an empty file or offers the saved video for sharing.
 * projectionManager must be set by PrepareRecording before StartRecording runs. Cleanup releases
 * the display, recorder and projection.
 */
using System;

using Android.App;
using Android.Content;
using Android.Hardware.Display;
using Android.Media;
using Android.Media.Projection;
using Android.Widget;

using DigitalRubyShared;

using Uri = Android.Net.Uri;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Records the screen to an mp4 file through MediaProjection and MediaRecorder
    /// </summary>
    public class ScreenRecorder
    {
        private readonly Activity activity;
        private MediaProjectionManager projectionManager;
        private MediaProjection projection;
        private MediaRecorder recorder;
        private VirtualDisplay display;
        private string filePath;

        /// <summary>
        /// Example at 720p on a 1080x2340 screen: short side min(720, 1080) = 720, long side
        /// round(720 * 2340 / 1080) = 1560, portrait gives 720x1560. &amp; ~1 forces even sizes,
        /// which H.264 encoding expects; the Max calls avoid division by zero.
        /// </summary>
        private void GetVideoSize(out int width, out int height)
        {
            int shortSide = (Resolution == ScreenRecorderResolution.Resolution_480p ? 480 : (Resolution == ScreenRecorderResolution.Resolution_720p ? 720 : 1080));
            int minPx = Math.Max(1, DeviceInfo.ScreenMinDimensionPx);
            int maxPx = Math.Max(minPx, DeviceInfo.ScreenMaxDimensionPx);
            shortSide = Math.Min(shortSide, minPx) & ~1;
            int longSide = (int)Math.Round((double)shortSide * maxPx / minPx) & ~1;
            bool portrait = activity.Resources.DisplayMetrics.HeightPixels >= activity.Resources.DisplayMetrics.WidthPixels;
            width = (portrait ? shortSide : longSide);
            height = (portrait ? longSide : shortSide);
        }

        /// <summary>
        /// Releases the display first, then the recorder and the projection; each step checks for
        /// null, so this also works after a start that failed halfway.
        /// </summary>
        private void Cleanup()
        {
            display?.Release();
            display = null;
            recorder?.Release();
            recorder = null;
            projection?.Stop();
            projection = null;
            activity.StopService(new Intent(activity, typeof(ScreenRecorderService)));
        }

        /// <summary>
        /// Scans the file into the media library, then offers Share or OK. Share uses the scanned
        /// URI or, if that is null, the file URI. OK does nothing.
        /// </summary>
        private void OfferVideo(string path)
        {
            Uri fileUri = Uri.FromFile(new Java.IO.File(path));
            string mimeType = SaveController.MimeTypeForUri(fileUri);
            activity.Scan(path, mimeType, (Uri scannedUri) =>
            {
                UIUtility.ShowOptions(activity.Resources.GetString(Resource.String.Label_VideoSaved), (int index) =>
                {
                    if (index == 0)
                    {
                        SaveController.Share(activity, scannedUri ?? fileUri, mimeType,
                            activity.Resources.GetString(Resource.String.Share), System.IO.Path.GetFileName(path), false);
                    }
                }, activity.Resources.GetString(Resource.String.Share), activity.Resources.GetString(Resource.String.OK));
            });
        }

        /// <summary>
        /// Defaults: 720p, 30 fps, capture rate equal to frame rate, no microphone.
        /// </summary>
        public ScreenRecorder(Activity activity)
        {
            this.activity = activity;
            Resolution = ScreenRecorderResolution.Resolution_720p;
            FrameRate = 30;
            CaptureRate = 30;
        }

        /// <summary>
        /// Ask the user to allow the capture, the answer comes to IntentController.HandleImport
        /// </summary>
        public void PrepareRecording()
        {
            projectionManager = (MediaProjectionManager)activity.GetSystemService(Context.MediaProjectionService);
            // The user's answer returns with request code IntentController.CodeRecordScreen.
            activity.StartActivityForResult(projectionManager.CreateScreenCaptureIntent(), IntentController.CodeRecordScreen);
        }

        public void StartRecording(int resultCode, Intent data)
        {
            // A second start while recording is ignored and keeps the current file.
            if (IsRecording)
            {
                return;
            }
            try
            {
                int width, height;
                GetVideoSize(out width, out height);
                // Audio is added only when capture and frame rates match; with a different capture
                // rate no audio source is set.
                bool audio = IncludeMicrophone && DeviceInfo.HasMicrophone && CaptureRate == FrameRate;
                filePath = SaveController.FileForSharing(null, ".mp4").AbsolutePath;
                activity.StartService(new Intent(activity, typeof(ScreenRecorderService)));
                // MediaRecorder needs this order: sources, then output format, then file, encoders
                // and sizes, then Prepare and Start.
                recorder = new MediaRecorder();
                if (audio)
                {
                    recorder.SetAudioSource(AudioSource.Mic);
                }
                recorder.SetVideoSource(VideoSource.Surface);
                recorder.SetOutputFormat(OutputFormat.Mpeg4);
                recorder.SetOutputFile(filePath);
                recorder.SetVideoEncoder(VideoEncoder.H264);
                if (audio)
                {
                    recorder.SetAudioEncoder(AudioEncoder.Aac);
                }
                recorder.SetVideoSize(width, height);
                recorder.SetVideoFrameRate(FrameRate);
                if (CaptureRate != FrameRate)
                {
                    recorder.SetCaptureRate(CaptureRate);
                }
                // Example: 720 * 1560 * 30 / 5 = 6,739,200 bits per second; small videos get at
                // least 1,000,000.
                recorder.SetVideoEncodingBitRate(Math.Max(1000000, width * height * FrameRate / 5));
                recorder.Prepare();
                // recorder.Surface is only valid after Prepare, so the projection and display are
                // created after it.
                projection = projectionManager.GetMediaProjection(resultCode, data);
                // AutoMirror makes the virtual display show the screen's content, drawn into the
                // recorder's surface.
                display = projection.CreateVirtualDisplay("YouDoodleScreenRecorder", width, height, Math.Max(1, DeviceInfo.PixelsPerInch),
                    (DisplayFlags)VirtualDisplayFlags.AutoMirror, recorder.Surface, null, null);
                recorder.Start();
                IsRecording = true;
                Toast.MakeText(activity, Resource.String.Label_ScreenRecorder, ToastLength.Short).Show();
            }
            catch (Exception ex)
            {
                // Any failure releases what was created and stops the service; IsRecording stays
                // false.
                Cleanup();
                UIUtility.ShowError(ex, activity.Resources.GetString(Resource.String.Text_ScreenRecordBug));
            }
        }

        /// <summary>
        /// Stop recording, save the video and offer it, nothing happens when not recording
        /// </summary>
        public void StopRecording()
        {
            // When not recording it still releases any projection and stops the service.
            if (!IsRecording)
            {
                Cleanup();
                return;
            }
            // Cleared first so a repeated call takes the branch above.
            IsRecording = false;
            bool saved = true;
            try
            {
                recorder.Stop();
            }
            catch (Exception ex)
            {
                // stop throws if nothing was recorded
                Logger.WriteLine("Error stopping screen recorder: {0}", ex);
                saved = false;
                // The file from a failed stop is deleted and not offered.
                FileUtility.DeleteFile(filePath);
            }
            Cleanup();
            if (saved)
            {
                OfferVideo(filePath);
            }
        }

        public bool IsRecording { get; private set; }
        public ScreenRecorderResolution Resolution { get; set; }
        public int FrameRate { get; set; }
        public int CaptureRate { get; set; }
        public bool IncludeMicrophone { get; set; }
    }
}
