// Part of the Android stand-in (not Android API): the attributes of one element of the app's layout or menu XML as an IAttributeSet, with the value parsing views use.
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace AndroidStub
{
    public sealed class XmlAttributeSet : IAttributeSet
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly XAttribute[] attributes;

        public XmlAttributeSet(XElement element)
        {
            Element = element;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public XElement Element { get; }
        private static Resources Res => Resources.System;

        public int AttributeCount => attributes.Length;
        public string GetAttributeName(int index) => attributes[index].Name.LocalName;
        public string GetAttributeValue(int index) => attributes[index].Value;

        /// <summary>Value of android:name, or null.</summary>
        public string Android(string name) => Element.Attribute(XName.Get(name, AndroidNs))?.Value;

        /// <summary>Value of an attribute of the app (app:name, or any namespace but android's), or null.</summary>
        public string App(string name) => attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName != AndroidNs)?.Value;

        public float ParseFloat(string v, float defaultValue)
        {
            v = Res.ValueOfReference(v);
            return float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        /// <summary>"12dp", "12sp", "12px", "12", "@dimen/x" in pixels, or defaultValue.</summary>
        public int Dimension(string v, int defaultValue)
        {
            float? f = DimensionF(v);
            return f.HasValue ? (int)System.Math.Round(f.Value) : defaultValue;
        }

        public static float? DimensionF(string v)
        {
            v = Res.ValueOfReference(v);
            if (string.IsNullOrWhiteSpace(v)) return null;
            v = v.Trim();
            string unit = new string(v.SkipWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            if (!float.TryParse(v.Substring(0, v.Length - unit.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out float n)) return null;
            DisplayMetrics m = Res.DisplayMetrics;
            return unit == "dp" || unit == "dip" ? n * m.Density : unit == "sp" ? n * m.ScaledDensity : unit == "pt" ? n * m.Xdpi / 72f : n;
        }

        /// <summary>layout_width/height: match_parent/fill_parent -1, wrap_content (or absent) -2, else a dimension.</summary>
        public static int LayoutSize(string v) => v == "match_parent" || v == "fill_parent" ? -1 : (int?)DimensionF(v) ?? -2;

        /// <summary>"@string/x" as the string; a literal as written, unescaped.</summary>
        public string ResolveString(string v) => v == null ? null : v.StartsWith("@") ? Res.ValueOfReference(v) ?? v : Resources.Unescape(v);

        /// <summary>"@drawable/x" or "#rrggbb" as a Drawable; null when absent or missing.</summary>
        public Drawable ResolveDrawable(string v)
        {
            if (string.IsNullOrEmpty(v) || v == "@null") return null;
            if (v.StartsWith("#")) return new ColorDrawable(Resources.ParseColor(v));
            int id = ResourceNames.IdOfReference(v);
            try { return id == 0 ? null : Res.GetDrawable(id); } catch (Resources.NotFoundException) { return null; }
        }

        /// <summary>"#rrggbb" (or #argb, #aarrggbb) or "@color/x"; null when absent.</summary>
        public Color? ResolveColor(string v)
        {
            v = Res.ValueOfReference(v);
            return v != null && v.StartsWith("#") ? Resources.ParseColor(v) : (Color?)null;
        }

        /// <summary>A gravity like "center_horizontal|bottom".</summary>
        public static GravityFlags ParseGravity(string v)
        {
            var g = GravityFlags.NoGravity;
            foreach (string part in (v ?? "").Split('|'))
            {
                switch (part.Trim())
                {
                    case "top": g |= GravityFlags.Top; break;
                    case "bottom": g |= GravityFlags.Bottom; break;
                    case "left": case "start": g |= GravityFlags.Left; break;
                    case "right": case "end": g |= GravityFlags.Right; break;
                    case "center": g |= GravityFlags.Center; break;
                    case "center_horizontal": g |= GravityFlags.CenterHorizontal; break;
                    case "center_vertical": g |= GravityFlags.CenterVertical; break;
                    case "fill": g |= GravityFlags.Fill; break;
                }
            }
            return g;
        }
    }
}
