/*
 * Stores one 32 bit color as four byte channels in red, green, blue, alpha order, converts those
 * channels to and from hue, saturation and brightness, and packs them into ints. Equality and the
 * hash both use the ARGB packing, so two colors are equal exactly when all four bytes match. The
 * packed properties carry JsonIgnore, so JSON holds only the four fields.
 */
using System;
using System.Runtime.InteropServices;

using Newtonsoft.Json;

namespace DigitalRubyShared
{
    /// <summary>
    /// A 32 bit color, laid out in memory as red, green, blue, alpha (canvas pixels are read as Color*)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Color
    {
        public byte Red;
        public byte Green;
        public byte Blue;
        public byte Alpha;

        public Color(byte red, byte green, byte blue, byte alpha)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        /// <summary>
        /// Get hue (0 to less than 1), saturation and brightness (0 - 1)
        /// </summary>
        public void GetHSB(out float hue, out float saturation, out float brightness)
        {
            int max = Math.Max(Red, Math.Max(Green, Blue));
            // A float delta keeps the hue and saturation divisions below from being integer
            // divisions.
            float delta = max - Math.Min(Red, Math.Min(Green, Blue));
            brightness = max / 255.0f;
            saturation = (max == 0 ? 0.0f : delta / max);
            // Gray colors have equal channels and no hue; returning 0 here also avoids dividing by
            // a zero delta.
            if (delta == 0.0f)
            {
                hue = 0.0f;
                return;
            }
            if (max == Red)
            {
                hue = (Green - Blue) / delta;
            }
            else if (max == Green)
            {
                hue = 2.0f + ((Blue - Red) / delta);
            }
            else
            {
                hue = 4.0f + ((Red - Green) / delta);
            }
            hue /= 6.0f;
            // Negative hues wrap into 0..1. For magenta (255,0,255), Red matches max first, giving
            // (0-255)/255 = -1, then -1/6 + 1 ≈ 0.833.
            if (hue < 0.0f)
            {
                hue += 1.0f;
            }
        }

        /// <summary>
        /// Set red, green and blue from hue, saturation and brightness, alpha is kept
        /// </summary>
        public void HSBToRGB(float hue, float saturation, float brightness)
        {
            // The fractional part of hue, times 6, picks one of six sectors. For hue 1.25: 0.25 *
            // 6 = 1.5, so i = 1 and f = 0.5.
            float h = (hue - (float)Math.Floor(hue)) * 6.0f;
            int i = (int)h;
            float f = h - i;
            float v = brightness * 255.0f;
            // Adding 0.5 before the byte cast rounds to the nearest value instead of truncating.
            byte p = (byte)((v * (1.0f - saturation)) + 0.5f);
            byte q = (byte)((v * (1.0f - (saturation * f))) + 0.5f);
            byte t = (byte)((v * (1.0f - (saturation * (1.0f - f)))) + 0.5f);
            byte b = (byte)(v + 0.5f);
            // For hue 0.25, saturation 1 and brightness 1: p = 0, q = 128 and b = 255, so case 1
            // gives (128,255,0).
            switch (i)
            {
                case 0: Red = b; Green = t; Blue = p; break;
                case 1: Red = q; Green = b; Blue = p; break;
                case 2: Red = p; Green = b; Blue = t; break;
                case 3: Red = p; Green = q; Blue = b; break;
                case 4: Red = t; Green = p; Blue = b; break;
                default: Red = b; Green = p; Blue = q; break;
            }
        }

        /// <summary>
        /// Red fills bits 16-23, green bits 8-15 and blue bits 0-7; for example, (255,128,0) gives
        /// 0xFF8000.
        /// </summary>
        [JsonIgnore]
        public int RGB { get { return (Red << 16) | (Green << 8) | Blue; } }

        /// <summary>
        /// Alpha fills the top byte, so an alpha of 128 or more makes this int negative.
        /// </summary>
        [JsonIgnore]
        public int ARGB { get { return (Alpha << 24) | RGB; } }

        public static bool operator ==(Color c1, Color c2)
        {
            return c1.ARGB == c2.ARGB;
        }

        public static bool operator !=(Color c1, Color c2)
        {
            return c1.ARGB != c2.ARGB;
        }

        public override bool Equals(object obj)
        {
            // Any non-Color object, null included, compares unequal.
            return (obj is Color && (Color)obj == this);
        }

        public override int GetHashCode()
        {
            // Hashing by ARGB stays consistent with ==, which compares the same value.
            return ARGB;
        }
    }
}
