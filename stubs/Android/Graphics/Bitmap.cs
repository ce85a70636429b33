// Stands in for Android.Graphics.Bitmap (+ Config, CompressFormat): Android's pixel layout (Argb8888 = R,G,B,A premultiplied; Alpha8), tightly packed native memory drawn by SkiaSharp.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        public sealed class Config : Java.Lang.Object
        {
            internal readonly SKColorType Sk; internal readonly int BytesPerPixel; private readonly string name;
            private Config(SKColorType s, int bpp, string n) { Sk = s; BytesPerPixel = bpp; name = n; }
            public static readonly Config Alpha8 = new Config(SKColorType.Alpha8, 1, "ALPHA_8");
            public static readonly Config Argb8888 = new Config(SKColorType.Rgba8888, 4, "ARGB_8888");
            public override string ToString() { return name; }
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            internal readonly SKEncodedImageFormat Sk; private readonly string name;
            private CompressFormat(SKEncodedImageFormat s, string n) { Sk = s; name = n; }
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg, "JPEG");
            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png, "PNG");
            public static readonly CompressFormat Webp = new CompressFormat(SKEncodedImageFormat.Webp, "WEBP");
            public override string ToString() { return name; }
        }

        private static long nextHandle = 0x1000;

        private SKBitmap sk;
        private IntPtr pixels;
        private readonly int width, height;
        private readonly Config config;
        private bool mutable;
        private readonly IntPtr handle;

        private Bitmap(int width, int height, Config config, bool mutable)
        {
            // Bad sizes throw ArgumentException here, not IllegalArgumentException as on Android,
            // and GetPixel and SetPixel do the same for points outside the bitmap.
            if (width <= 0 || height <= 0) throw new ArgumentException("width and height must be > 0");
            this.width = width; this.height = height; this.config = config ?? Config.Argb8888; this.mutable = mutable;
            int rowBytes = width * this.config.BytesPerPixel;
            long size = (long)rowBytes * height;
            unsafe { pixels = (IntPtr)NativeMemory.AllocZeroed((nuint)size); }
            GC.AddMemoryPressure(size);
            SKImageInfo info = new SKImageInfo(width, height, this.config.Sk, SKAlphaType.Premul);
            sk = new SKBitmap();
            // the pixels live as long as Skia holds them (the bitmap or a canvas over it)
            sk.InstallPixels(info, pixels, rowBytes, (addr, ctx) => { unsafe { NativeMemory.Free((void*)addr); } GC.RemoveMemoryPressure((long)ctx); }, size);
            handle = new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle));
        }

        internal SKBitmap Sk { get { if (sk == null) throw new InvalidOperationException("Can't use a recycled bitmap"); return sk; } }

        /// <summary>An image sharing this bitmap's pixels (no copy).</summary>
        internal SKImage ToSKImage()
        {
            return SKImage.FromPixels(Sk.Info, pixels, Sk.RowBytes);
        }

        /// <summary>
        /// A counter value, not a native reference, and it reads IntPtr.Zero once the bitmap is
        /// recycled.
        /// </summary>
        public new IntPtr Handle { get { return sk == null ? IntPtr.Zero : handle; } }

        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public int RowBytes { get { return width * config.BytesPerPixel; } }
        public int ByteCount { get { return RowBytes * height; } }
        public int AllocationByteCount { get { return ByteCount; } }
        public bool IsMutable { get { return mutable; } }
        public bool IsRecycled { get { return sk == null; } }
        public Config GetConfig() { return config; }
        internal void SetMutable(bool value) { mutable = value; }

        public void Recycle()
        {
            if (sk != null) { sk.Dispose(); sk = null; pixels = IntPtr.Zero; }
        }

        protected override void Dispose(bool disposing) { Recycle(); base.Dispose(disposing); }

        /// <summary>The tightly packed pixels (stride Width*4 for Argb8888, Width for Alpha8).</summary>
        public IntPtr LockPixels() { Check(); return pixels; }
        public void UnlockPixels() { }

        private void Check() { if (sk == null) throw new InvalidOperationException("Can't use a recycled bitmap"); }
        private void CheckMutable() { Check(); if (!mutable) throw new InvalidOperationException("Can't modify an immutable bitmap"); }

        // ---- creation ----
        public static Bitmap CreateBitmap(int width, int height, Config config) { return new Bitmap(width, height, config, true); }

        /// <summary>An immutable bitmap holding the given ARGB colours (row after row).</summary>
        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config)
        {
            Bitmap b = new Bitmap(width, height, config, true);
            b.SetPixels(colors, 0, width, 0, 0, width, height);
            b.mutable = false;
            return b;
        }

        /// <summary>The source itself when immutable; else a copy (drawn through a canvas, so it is mutable as on the device).</summary>
        public static Bitmap CreateBitmap(Bitmap src) { return CreateBitmap(src, 0, 0, src.Width, src.Height); }
        public static Bitmap CreateBitmap(Bitmap src, int x, int y, int width, int height) { return CreateBitmap(src, x, y, width, height, null, false); }

        /// <summary>A subset of the source transformed by the matrix; the source itself when it is immutable and nothing changes.</summary>
        public static Bitmap CreateBitmap(Bitmap src, int x, int y, int width, int height, Matrix m, bool filter)
        {
            src.Check();
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > src.width || y + height > src.height)
                throw new ArgumentException("x + width must be <= bitmap.width() and y + height <= bitmap.height()");
            if (!src.mutable && x == 0 && y == 0 && width == src.width && height == src.height && (m == null || m.IsIdentity)) return src;

            SKRect srcR = new SKRect(x, y, x + width, y + height);
            SKRect dstR = new SKRect(0, 0, width, height);
            SKMatrix mat = SKMatrix.Identity;
            int nw = width, nh = height;
            if (m != null && !m.IsIdentity)
            {
                SKRect mapped = m.Sk.MapRect(dstR);
                nw = (int)Math.Round(mapped.Width); nh = (int)Math.Round(mapped.Height);
                if (nw <= 0) nw = 1;
                if (nh <= 0) nh = 1;
                mat = SKMatrix.CreateTranslation(-mapped.Left, -mapped.Top).PreConcat(m.Sk);
            }
            Bitmap b = new Bitmap(nw, nh, src.config, true);
            using (SKCanvas c = new SKCanvas(b.Sk))
            using (SKImage img = src.ToSKImage())
            using (SKPaint p = new SKPaint { BlendMode = SKBlendMode.Src, IsAntialias = filter && !mat.IsIdentity })
            {
                c.SetMatrix(mat);
                c.DrawImage(img, srcR, dstR, filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None) : SKSamplingOptions.Default, p);
            }
            return b;
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // Same size returns the source even when it is mutable, where Android goes through
            // CreateBitmap with an identity matrix and so returns a new copy of a mutable source.
            if (src.width == dstWidth && src.height == dstHeight) return src;
            Matrix m = new Matrix();
            m.SetScale(dstWidth / (float)src.width, dstHeight / (float)src.height);
            Bitmap b = CreateBitmap(src, 0, 0, src.width, src.height, m, filter);
            return b;
        }

        /// <summary>A copy in the given config.</summary>
        public Bitmap Copy(Config config, bool isMutable)
        {
            Check();
            Bitmap b = new Bitmap(width, height, config ?? this.config, true);
            if (b.config == this.config)
            {
                unsafe { Buffer.MemoryCopy((void*)pixels, (void*)b.pixels, ByteCount, ByteCount); }
            }
            else
            {
                using (SKCanvas c = new SKCanvas(b.Sk))
                using (SKImage img = ToSKImage())
                using (SKPaint p = new SKPaint { BlendMode = SKBlendMode.Src })
                    c.DrawImage(img, 0, 0, p);
            }
            b.mutable = isMutable;
            return b;
        }

        /// <summary>A new Alpha8 bitmap with this bitmap's alpha channel.</summary>
        public Bitmap ExtractAlpha()
        {
            Check();
            Bitmap b = new Bitmap(width, height, Config.Alpha8, true);
            int n = width * height;
            unsafe
            {
                byte* d = (byte*)b.pixels;
                if (config == Config.Alpha8) Buffer.MemoryCopy((void*)pixels, d, n, n);
                else
                {
                    byte* s = (byte*)pixels;
                    for (int i = 0; i < n; i++) d[i] = s[i * 4 + 3];
                }
            }
            return b;
        }

        // ---- pixels (Android ints: ARGB, not premultiplied) ----
        public int GetPixel(int x, int y)
        {
            Check();
            if (x < 0 || y < 0 || x >= width || y >= height) throw new ArgumentException("x and y must be inside the bitmap");
            unsafe
            {
                byte* p = (byte*)pixels;
                if (config == Config.Alpha8) return p[y * width + x] << 24;
                p += (y * width + x) * 4;
                return Unpremultiply(p[0], p[1], p[2], p[3]);
            }
        }

        /// <summary>
        /// Neither GetPixels nor SetPixels checks stride against the width: a short array fails
        /// with IndexOutOfRangeException and a stride below w overlaps rows, where Android throws
        /// IllegalArgumentException when the stride is smaller than the width.
        /// </summary>
        public void GetPixels(int[] pixelsOut, int offset, int stride, int x, int y, int w, int h)
        {
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                    pixelsOut[offset + j * stride + i] = GetPixel(x + i, y + j);
        }

        public void SetPixel(int x, int y, int color)
        {
            CheckMutable();
            if (x < 0 || y < 0 || x >= width || y >= height) throw new ArgumentException("x and y must be inside the bitmap");
            unsafe
            {
                byte* p = (byte*)pixels;
                if (config == Config.Alpha8) { p[y * width + x] = (byte)((uint)color >> 24); return; }
                p += (y * width + x) * 4;
                int a = (color >> 24) & 0xFF;
                p[0] = Premul((color >> 16) & 0xFF, a);
                p[1] = Premul((color >> 8) & 0xFF, a);
                p[2] = Premul(color & 0xFF, a);
                p[3] = (byte)a;
            }
        }

        public void SetPixels(int[] colors, int offset, int stride, int x, int y, int w, int h)
        {
            CheckMutable();
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                    SetPixel(x + i, y + j, colors[offset + j * stride + i]);
        }

        private static byte Premul(int c, int a) { return (byte)((c * a + 127) / 255); }
        private static int Unpremultiply(byte r, byte g, byte b, byte a)
        {
            if (a == 0) return 0;
            if (a != 255)
            {
                r = (byte)Math.Min(255, (r * 255 + a / 2) / a);
                g = (byte)Math.Min(255, (g * 255 + a / 2) / a);
                b = (byte)Math.Min(255, (b * 255 + a / 2) / a);
            }
            return (a << 24) | (r << 16) | (g << 8) | b;
        }

        // ---- encoding ----
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            Check();
            // Quality outside 0..100 is clamped here, where Android throws
            // IllegalArgumentException for it.
            quality = Math.Clamp(quality, 0, 100);
            using (SKImage img = ToSKImage())
            using (SKData data = img.Encode(format.Sk, quality))
            {
                if (data == null) return false;
                data.SaveTo(stream);
                stream.Flush();
                return true;
            }
        }

        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream)
        {
            return Task.Run(() => Compress(format, quality, stream));
        }

        /// <summary>A bitmap over decoded image data (the stand-in's BitmapFactory).</summary>
        internal static Bitmap FromSK(SKBitmap decoded)
        {
            Bitmap b = new Bitmap(decoded.Width, decoded.Height, Config.Argb8888, true);
            decoded.PeekPixels().ReadPixels(b.Sk.Info, b.pixels, b.RowBytes, 0, 0);
            b.mutable = false;
            return b;
        }
    }
}
