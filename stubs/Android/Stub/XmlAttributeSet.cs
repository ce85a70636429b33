// Part of the Android stand-in (not Android API): the attributes of one element of the app's layout XML as an IAttributeSet, with the value parsing views use (dimensions, sizes, references).
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace AndroidStub
{
    public sealed class XmlAttributeSet : IAttributeSet
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly XAttribute[] attributes;

        public XmlAttributeSet(XElement element, string file = null)
        {
            Element = element;
            File = file;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public XElement Element { get; }
        public string File { get; }
        private static Resources Res => Resources.System;

        /// <summary>Value of android:name, or null.</summary>
        public string Android(string name) => Element.Attribute(XName.Get(name, AndroidNs))?.Value;

        /// <summary>Value of an attribute by local name in a non-android namespace (app:name, or a plain attribute), or null.</summary>
        public string App(string name)
        {
            foreach (XAttribute a in attributes)
            {
                if (a.Name.LocalName == name && a.Name.NamespaceName != AndroidNs) return a.Value;
            }
            return null;
        }

        /// <summary>Value by local name in any namespace (app first), or null.</summary>
        public string Any(string name) => App(name) ?? Android(name);

        // ---- IAttributeSet ----
        public int AttributeCount => attributes.Length;
        public string GetAttributeName(int index) => attributes[index].Name.LocalName;
        public string GetAttributeValue(int index) => attributes[index].Value;
        public string GetAttributeValue(string namespaceUri, string name)
            => namespaceUri == null ? Element.Attribute(name)?.Value ?? Any(name) : Element.Attribute(XName.Get(name, namespaceUri))?.Value;
        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
        {
            string v = GetAttributeValue(namespaceUri, attribute);
            return v == null ? defaultValue : v == "true";
        }
        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
        {
            string v = GetAttributeValue(namespaceUri, attribute);
            return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        public float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue) => ParseFloat(GetAttributeValue(namespaceUri, attribute), defaultValue);
        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
        {
            int id = ResourceNames.IdOfReference(GetAttributeValue(namespaceUri, attribute));
            return id == 0 ? defaultValue : id;
        }
        public string IdAttribute => Android("id");
        public string PositionDescription => (File ?? "layout") + ": <" + Element.Name.LocalName + ">";

        // ---- parsing ----
        public float ParseFloat(string v, float defaultValue)
        {
            if (v == null) return defaultValue;
            if (v.StartsWith("@")) v = Res.ValueOfReference(v) ?? v;
            return float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        /// <summary>"12dp", "12sp", "12px", "12pt", "12", "@dimen/x" in pixels; defaultValue when absent or unreadable.</summary>
        public int Dimension(string v, int defaultValue)
        {
            float? f = DimensionF(v);
            return f.HasValue ? (int)(f.Value + (f.Value >= 0 ? 0.5f : -0.5f)) : defaultValue;
        }

        public static float? DimensionF(string v)
        {
            if (string.IsNullOrWhiteSpace(v)) return null;
            v = v.Trim();
            if (v.StartsWith("@") || v.StartsWith("?")) { v = Res.ValueOfReference(v); if (v == null) return null; }
            int i = 0;
            while (i < v.Length && (char.IsDigit(v[i]) || v[i] == '.' || v[i] == '-' || v[i] == '+')) i++;
            if (!float.TryParse(v.Substring(0, i), NumberStyles.Float, CultureInfo.InvariantCulture, out float n)) return null;
            DisplayMetrics m = Res.DisplayMetrics;
            switch (v.Substring(i).Trim())
            {
                case "dp": case "dip": return TypedValue.ApplyDimension(ComplexUnitType.Dip, n, m);
                case "sp": return TypedValue.ApplyDimension(ComplexUnitType.Sp, n, m);
                case "pt": return TypedValue.ApplyDimension(ComplexUnitType.Pt, n, m);
                case "in": return TypedValue.ApplyDimension(ComplexUnitType.In, n, m);
                case "mm": return TypedValue.ApplyDimension(ComplexUnitType.Mm, n, m);
                default: return n;
            }
        }

        /// <summary>layout_width/height: match_parent/fill_parent = -1, wrap_content = -2, else a dimension (wrap_content when absent).</summary>
        public int LayoutSize(string v)
        {
            switch (v)
            {
                case null: return -2;
                case "match_parent": case "fill_parent": return -1;
                case "wrap_content": return -2;
                default: return Dimension(v, -2);
            }
        }

        /// <summary>"@string/x" -> the string; a literal stays as written (Android's escapes removed).</summary>
        public string ResolveString(string v)
        {
            if (v == null) return null;
            if (v.StartsWith("@") && !v.StartsWith("@@")) return Res.ValueOfReference(v) ?? v;
            return Resources.Unescape(v);
        }

        /// <summary>"@drawable/x", "@color/x" or "#rrggbb" as a Drawable; null when absent.</summary>
        public Drawable ResolveDrawable(string v)
        {
            if (string.IsNullOrEmpty(v) || v == "@null") return null;
            if (v.StartsWith("#")) return new ColorDrawable(Resources.ParseColor(v));
            int id = ResourceNames.IdOfReference(v);
            if (id == 0) return null;
            try { return Res.GetDrawable(id); } catch (Resources.NotFoundException) { return null; }
        }

        /// <summary>"#rgb", "#argb", "#rrggbb", "#aarrggbb" or "@color/x"; null when absent.</summary>
        public Color? ResolveColor(string v)
        {
            if (string.IsNullOrEmpty(v)) return null;
            if (v.StartsWith("@") || v.StartsWith("?")) v = Res.ValueOfReference(v);
            if (v == null || !v.StartsWith("#")) return null;
            return Resources.ParseColor(v);
        }

        /// <summary>A gravity like "center_horizontal|bottom".</summary>
        public static global::Android.Views.GravityFlags ParseGravity(string v)
        {
            var g = global::Android.Views.GravityFlags.NoGravity;
            if (v == null) return g;
            foreach (string part in v.Split('|'))
            {
                switch (part.Trim())
                {
                    case "top": g |= global::Android.Views.GravityFlags.Top; break;
                    case "bottom": g |= global::Android.Views.GravityFlags.Bottom; break;
                    case "left": case "start": g |= global::Android.Views.GravityFlags.Left; break;
                    case "right": case "end": g |= global::Android.Views.GravityFlags.Right; break;
                    case "center": g |= global::Android.Views.GravityFlags.Center; break;
                    case "center_horizontal": g |= global::Android.Views.GravityFlags.CenterHorizontal; break;
                    case "center_vertical": g |= global::Android.Views.GravityFlags.CenterVertical; break;
                    case "fill": g |= global::Android.Views.GravityFlags.Fill; break;
                    case "fill_horizontal": g |= global::Android.Views.GravityFlags.FillHorizontal; break;
                    case "fill_vertical": g |= global::Android.Views.GravityFlags.FillVertical; break;
                }
            }
            return g;
        }
    }
}
