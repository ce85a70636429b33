// Stands in for Android.Media (ExifInterface reading the real orientation tag, MediaScannerConnection answering with the file's Uri, MediaRecorder writing an empty file at the path it is given), Android.Media.Projection and Android.Hardware.Display (a virtual display that shows nothing).
using System;
using Android.Content;

namespace Android.Media
{
    public enum Orientation { Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8 }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        private readonly int orientation;

        public ExifInterface(string filename)
        {
            using (SkiaSharp.SKCodec codec = SkiaSharp.SKCodec.Create(filename))
            {
                // A file Skia can't open gives orientation 0, so GetAttributeInt answers with the
                // default value, where Android's ExifInterface throws IOException for a file it
                // can't read.
                orientation = codec == null ? 0 : (int)codec.EncodedOrigin;
            }
        }

        /// <summary>
        /// Any tag other than Orientation gives defaultValue in this stub, where Android reads that
        /// tag from the file.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue) =>
            tag == TagOrientation && orientation > 0 ? orientation : defaultValue;
    }

    public static class MediaScannerConnection
    {
        public interface IOnScanCompletedListener { void OnScanCompleted(string path, Android.Net.Uri uri); }

        /// <summary>Scans the files: prints each, and answers the listener (on the UI thread) with the file's Uri.</summary>
        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            foreach (string path in paths)
            {
                AndroidStub.Host.Print("media scanner: " + path + (System.IO.File.Exists(path) ? string.Empty : " (no file)"));
                string p = path;
                Android.Net.Uri uri = System.IO.File.Exists(path) ? Android.Net.Uri.FromFile(new Java.IO.File(path)) : null;
                if (callback != null) { new Android.OS.Handler().Post(() => callback.OnScanCompleted(p, uri)); }
            }
        }
    }

    public enum AudioSource { Default = 0, Mic = 1 }
    public enum VideoSource { Default = 0, Camera = 1, Surface = 2 }
    public enum OutputFormat { Default = 0, ThreeGpp = 1, Mpeg4 = 2 }
    public enum AudioEncoder { Default = 0, AmrNb = 1, Aac = 3 }
    public enum VideoEncoder { Default = 0, H263 = 1, H264 = 2, Mpeg4Sp = 3 }

    /// <summary>A recorder that records nothing: Start writes an empty file at the output path.</summary>
    public class MediaRecorder : Java.Lang.Object
    {
        private string outputFile;
        public Android.Views.Surface Surface { get; } = new Android.Views.Surface();
        public void SetAudioSource(AudioSource source) { }
        public void SetVideoSource(VideoSource source) { }
        public void SetOutputFormat(OutputFormat format) { }
        public void SetAudioEncoder(AudioEncoder encoder) { }
        public void SetVideoEncoder(VideoEncoder encoder) { }
        public void SetVideoSize(int width, int height) { }
        public void SetVideoFrameRate(int rate) { }
        public void SetCaptureRate(double fps) { }
        public void SetVideoEncodingBitRate(int bitRate) { }
        public void SetOutputFile(string path) => outputFile = path;
        public void Prepare() { }
        public void Start()
        {
            if (outputFile != null) { System.IO.File.WriteAllBytes(outputFile, new byte[0]); }
            AndroidStub.Host.Print("recording: " + outputFile);
        }
        public void Stop() => AndroidStub.Host.Print("recording stopped: " + outputFile);
        public void Reset() { }
        public void Release() { }
    }
}

namespace Android.Media.Projection
{
    public class MediaProjection : Java.Lang.Object
    {
        public Android.Hardware.Display.VirtualDisplay CreateVirtualDisplay(string name, int width, int height, int dpi,
            Android.Hardware.Display.DisplayFlags flags, Android.Views.Surface surface, Android.Hardware.Display.VirtualDisplay.Callback callback, Android.OS.Handler handler)
            => new Android.Hardware.Display.VirtualDisplay(surface);
        public void Stop() { }
    }

    /// <summary>The screen capture permission is an outside request the host answers (`pick FILE` = allow, `cancel`).</summary>
    public class MediaProjectionManager : Java.Lang.Object
    {
        public Intent CreateScreenCaptureIntent() => new Intent("android.media.projection.action.SCREEN_CAPTURE");
        /// <summary>
        /// resultCode is ignored and a projection is always returned, where Android gives null when
        /// the result is not RESULT_OK.
        /// </summary>
        public MediaProjection GetMediaProjection(int resultCode, Intent resultData) => new MediaProjection();
    }
}

namespace Android.Hardware.Display
{
    [Flags] public enum DisplayFlags { None = 0, Public = 1, Presentation = 2, Secure = 4, OwnContentOnly = 8, AutoMirror = 16 }
    [Flags] public enum VirtualDisplayFlags { Public = 1, Presentation = 2, Secure = 4, OwnContentOnly = 8, AutoMirror = 16 }

    public class VirtualDisplay : Java.Lang.Object
    {
        public VirtualDisplay(Android.Views.Surface surface) { Surface = surface; }
        public Android.Views.Surface Surface { get; set; }
        public void Release() { }
        public abstract class Callback : Java.Lang.Object { }
    }
}

namespace Android.Hardware.Camera2 { internal static class Namespace { } }
namespace Android.Database { internal static class Namespace { } }

namespace Android.Views
{
    /// <summary>A drawing surface (of a recorder or a virtual display): nothing is drawn on it.</summary>
    public class Surface : Java.Lang.Object
    {
        public Surface() { }
        public Surface(Android.Graphics.SurfaceTexture surfaceTexture) { }
        public bool IsValid => true;
        public void Release() { }
    }
}
