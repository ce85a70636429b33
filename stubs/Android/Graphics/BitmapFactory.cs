// Stands in for Android.Graphics.BitmapFactory (+ Options): decodes files, streams and drawable resources (Resources/drawable*/<name>.*) with SkiaSharp.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public string OutMimeType { get; set; }
        }

        public static Bitmap DecodeFile(string pathName) { return DecodeFile(pathName, null); }
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            try
            {
                if (pathName == null || !File.Exists(pathName)) return Fail(opts);
                using (FileStream fs = File.OpenRead(pathName)) return DecodeStream(fs, null, opts);
            }
            catch (IOException) { return Fail(opts); }
            catch (UnauthorizedAccessException) { return Fail(opts); }
        }
        public static Task<Bitmap> DecodeFileAsync(string pathName) { return Task.Run(() => DecodeFile(pathName)); }

        /// <summary>
        /// The res argument is ignored: the target density comes from AndroidStub.Screen, where
        /// Android uses the density of the given Resources.
        /// </summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            string path = AndroidStub.ResourceNames.DrawablePath(id);
            if (path == null || path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)) return null;
            Bitmap b = DecodeFile(path);
            // a drawable is scaled from its folder's density (drawable = mdpi) to the screen's
            int source = FolderDensity(System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(path)));
            int target = (int)Math.Round(AndroidStub.Screen.Density * 160);
            if (b == null || source <= 0 || target == source) return b;
            float scale = target / (float)source;
            int w = Math.Max(1, (int)(b.Width * scale + 0.5f)), h = Math.Max(1, (int)(b.Height * scale + 0.5f));
            Bitmap scaled = Bitmap.CreateScaledBitmap(b, w, h, true);
            if (scaled != b) { scaled.SetMutable(b.IsMutable); b.Recycle(); }
            return scaled;
        }

        private static int FolderDensity(string folder)
        {
            foreach (string q in (folder ?? "").Split('-'))
            {
                switch (q)
                {
                    case "nodpi": case "anydpi": return 0;
                    case "ldpi": return 120;
                    case "mdpi": return 160;
                    case "hdpi": return 240;
                    case "xhdpi": return 320;
                    case "xxhdpi": return 480;
                    case "xxxhdpi": return 640;
                }
            }
            return 160;
        }

        public static Bitmap DecodeStream(Stream stream) { return DecodeStream(stream, null, null); }
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            if (stream == null) return Fail(opts);
            // SKCodec wants to seek: read the whole stream into memory
            byte[] bytes;
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                bytes = ms.ToArray();
            }
            using (SKData data = SKData.CreateCopy(bytes))
            using (SKCodec codec = SKCodec.Create(data))
            {
                if (codec == null) return Fail(opts);
                int w = codec.Info.Width, h = codec.Info.Height;
                // Any sample size above 1 divides the size exactly, so 3 turns a 300-pixel width
                // into 100; Android rounds the sample size down to a power of two, so it would use
                // 2 and give 150.
                int sample = opts == null || opts.InSampleSize <= 1 ? 1 : opts.InSampleSize;
                int ow = Math.Max(1, w / sample), oh = Math.Max(1, h / sample);
                if (opts != null)
                {
                    opts.OutWidth = ow; opts.OutHeight = oh;
                    opts.OutMimeType = "image/" + codec.EncodedFormat.ToString().ToLowerInvariant();
                    if (opts.InJustDecodeBounds) return null;
                }
                SKImageInfo info = new SKImageInfo(w, h, SKColorType.Rgba8888, SKAlphaType.Premul);
                using (SKBitmap decoded = new SKBitmap(info))
                {
                    SKCodecResult r = codec.GetPixels(info, decoded.GetPixels());
                    if (r != SKCodecResult.Success && r != SKCodecResult.IncompleteInput) return Fail(opts);
                    if (sample == 1) return Bitmap.FromSK(decoded);
                    using (SKBitmap scaled = decoded.Resize(new SKImageInfo(ow, oh, SKColorType.Rgba8888, SKAlphaType.Premul), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None)))
                        return Bitmap.FromSK(scaled);
                }
            }
        }

        private static Bitmap Fail(Options opts)
        {
            if (opts != null) { opts.OutWidth = -1; opts.OutHeight = -1; opts.OutMimeType = null; }
            return null;
        }
    }
}
