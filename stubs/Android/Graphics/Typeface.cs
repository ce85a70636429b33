// Stands in for Android.Graphics.Typeface: a SkiaSharp SKTypeface loaded from a font file or asset.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        internal readonly SKTypeface Sk;
        private readonly TypefaceStyle style;

        private Typeface(SKTypeface sk, TypefaceStyle style) { Sk = sk ?? SKTypeface.Default; this.style = style; }


        private static Typeface defaultFace;
        internal static void SetDefault(Typeface face) { defaultFace = face; }

        /// <summary>The system font.</summary>
        public static Typeface Default
        {
            get
            {
                if (defaultFace == null)
                {
                    // Android's default is a sans font: the machine's DejaVu Sans, else Skia's default, else the app's first font asset
                    SKTypeface sk = null;
                    foreach (string f in new[] { "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", "/usr/share/fonts/truetype/liberation/LiberationSans-Regular.ttf" })
                    {
                        if (File.Exists(f)) { sk = SKTypeface.FromFile(f); if (sk != null) break; }
                    }
                    if (sk == null || sk.GlyphCount == 0) sk = SKTypeface.Default;
                    string fonts = System.IO.Path.Combine(AndroidStub.Host.AppPath ?? AppContext.BaseDirectory, "Assets", "Fonts");
                    if ((sk == null || sk.GlyphCount == 0) && Directory.Exists(fonts))
                    {
                        foreach (string f in Directory.GetFiles(fonts, "*.tt*")) { sk = SKTypeface.FromFile(f); if (sk != null) break; }
                    }
                    defaultFace = new Typeface(sk, TypefaceStyle.Normal);
                }
                return defaultFace;
            }
        }

        public static Typeface Create(Typeface family, TypefaceStyle style)
        {
            family = family ?? Default;
            if (style == family.style) return family;
            SKFontStyle fs = style == TypefaceStyle.Bold ? SKFontStyle.Bold : style == TypefaceStyle.Italic ? SKFontStyle.Italic : style == TypefaceStyle.BoldItalic ? SKFontStyle.BoldItalic : SKFontStyle.Normal;
            SKTypeface sk = SKTypeface.FromFamilyName(family.Sk.FamilyName, fs);
            // When no styled face is found, the plain face is kept but the requested style is
            // still recorded, so text draws upright and unbolded. Android fakes bold and italic in
            // that case.
            return new Typeface(sk != null && sk.GlyphCount > 0 ? sk : family.Sk, style);
        }

        /// <summary>A font from the app's assets (opened through the AssetManager).</summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            using (Stream s = mgr.Open(path))
            {
                MemoryStream ms = new MemoryStream();
                s.CopyTo(ms);
                ms.Position = 0;
                SKTypeface sk = SKTypeface.FromStream(ms);
                if (sk == null) throw new Java.Lang.RuntimeException("native typeface cannot be made");
                return new Typeface(sk, TypefaceStyle.Normal);
            }
        }

    }
}
