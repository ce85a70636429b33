// Stands in for Android.Graphics.Color (Xamarin's struct over an ARGB int, not premultiplied).
using System;

namespace Android.Graphics
{
    /// <summary>
    /// Keeps one packed ARGB int; the channel setters, static getters and equality all mask or
    /// compare that int.
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        private int color;

        public Color(int argb) { color = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { color = ((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF); }

        public byte A { get { return (byte)(color >> 24); } set { color = (color & 0x00FFFFFF) | (value << 24); } }
        public byte R { get { return (byte)(color >> 16); } set { color = (int)((color & 0xFF00FFFF) | (uint)(value << 16)); } }
        public byte G { get { return (byte)(color >> 8); } set { color = (int)((color & 0xFFFF00FF) | (uint)(value << 8)); } }
        public byte B { get { return (byte)color; } set { color = (int)((color & 0xFFFFFF00) | value); } }

        public int ToArgb() { return color; }
        public static implicit operator int(Color c) { return c.color; }
        public static bool operator ==(Color a, Color b) { return a.color == b.color; }
        public static bool operator !=(Color a, Color b) { return a.color != b.color; }
        public bool Equals(Color other) { return color == other.color; }
        public override bool Equals(object obj) { return obj is Color c && c.color == color; }
        public override int GetHashCode() { return color; }
        public override string ToString() { return string.Format("Color [A={0}, R={1}, G={2}, B={3}]", A, R, G, B); }

        public static int GetAlphaComponent(int color) { return (color >> 24) & 0xFF; }
        public static int GetRedComponent(int color) { return (color >> 16) & 0xFF; }
        public static int GetGreenComponent(int color) { return (color >> 8) & 0xFF; }
        public static int GetBlueComponent(int color) { return color & 0xFF; }

        /// <summary>hsv = {hue 0..360, saturation 0..1, value 0..1}; alpha 255.</summary>
        public static Color HSVToColor(float[] hsv) { return HSVToColor(255, hsv); }
        public static Color HSVToColor(int alpha, float[] hsv)
        {
            float h = hsv[0], s = Math.Clamp(hsv[1], 0f, 1f), v = Math.Clamp(hsv[2], 0f, 1f);
            // Hue wraps around 360 here (370 gives 10, -10 gives 350), whereas Android pins
            // out-of-range values.
            h = ((h % 360f) + 360f) % 360f / 60f;
            int i = (int)Math.Floor(h);
            float f = h - i, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            float r, g, b;
            switch (i)
            {
                case 0: r = v; g = t; b = p; break;
                case 1: r = q; g = v; b = p; break;
                case 2: r = p; g = v; b = t; break;
                case 3: r = p; g = q; b = v; break;
                case 4: r = t; g = p; b = v; break;
                default: r = v; g = p; b = q; break;
            }
            return new Color((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255), alpha);
        }

        public static Color Transparent { get { return new Color(0); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color DarkBlue { get { return new Color(0, 0, 139); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
        public static Color DarkSlateBlue { get { return new Color(72, 61, 139); } }
        public static Color LightSteelBlue { get { return new Color(176, 196, 222); } }
    }
}
