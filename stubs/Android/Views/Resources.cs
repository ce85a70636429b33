// Stands in for Android.Content.Res (Resources, AssetManager, Configuration, TypedArray): the app's values/ and drawables under Host.AppPath/Resources, its assets under Host.AppPath/Assets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidStub;

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = AndroidStub.Screen.Width > AndroidStub.Screen.Height ? Orientation.Landscape : Orientation.Portrait;
        public int ScreenWidthDp { get; set; } = (int)(AndroidStub.Screen.Width / AndroidStub.Screen.Density);
        public int ScreenHeightDp { get; set; } = (int)(AndroidStub.Screen.Height / AndroidStub.Screen.Density);
        public int DensityDpi { get; set; } = (int)(AndroidStub.Screen.Density * 160);
        public float FontScale { get; set; } = 1f;
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
    }

    public enum Access { Unknown = 0, Random = 1, Streaming = 2, Buffer = 3 }

    /// <summary>The app's assets: files under Host.AppPath/Assets.</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        public static string Root => System.IO.Path.Combine(AndroidStub.Host.AppPath ?? AppContext.BaseDirectory, "Assets");

        /// <summary>Stand-in helper: the file system path of an asset.</summary>
        public static string FullPath(string path) => System.IO.Path.Combine(Root, (path ?? "").TrimStart('/').Replace('\\', '/'));

        public Stream Open(string fileName) => Open(fileName, Access.Streaming);

        public Stream Open(string fileName, Access accessMode)
        {
            string full = FullPath(fileName);
            if (!File.Exists(full)) throw new FileNotFoundException("asset not found: " + fileName, fileName);
            return File.OpenRead(full);
        }

        /// <summary>Names (not paths) of the files and folders in an asset folder; empty when absent.</summary>
        public string[] List(string path)
        {
            string full = FullPath(path);
            if (!Directory.Exists(full)) return new string[0];
            return Directory.GetFileSystemEntries(full).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
    }

    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string name) : base(name) { }
        }

        private static Resources system;
        private readonly object gate = new object();
        private Dictionary<string, XElement> values; // "string/name" -> element
        private string loadedFrom;

        public Resources() { }

        /// <summary>The one Resources of the app (the stand-in has a single package).</summary>
        public static Resources System => system ??= new Resources();

        public AssetManager Assets { get; } = new AssetManager();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        // ---- values/ ----
        private Dictionary<string, XElement> Values
        {
            get
            {
                string root = ResourceNames.ResourcesPath;
                lock (gate)
                {
                    if (values != null && loadedFrom == root) return values;
                    var map = new Dictionary<string, XElement>(StringComparer.Ordinal);
                    if (Directory.Exists(root))
                    {
                        // plain values/ first; qualified folders (values-v21, ...) only add what it lacks
                        var dirs = Directory.GetDirectories(root, "values*").OrderBy(d => global::System.IO.Path.GetFileName(d) == "values" ? 0 : 1);
                        foreach (string dir in dirs)
                        {
                            foreach (string file in Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                            {
                                XDocument doc;
                                try { doc = XDocument.Load(file); } catch (Exception ex) { AndroidStub.Host.Print("resources: cannot read " + file + ": " + ex.Message); continue; }
                                foreach (XElement e in doc.Root.Elements())
                                {
                                    string name = (string)e.Attribute("name");
                                    if (name == null) continue;
                                    string kind = e.Name.LocalName;
                                    if (kind == "item") kind = (string)e.Attribute("type") ?? "item";
                                    if (kind == "string-array" || kind == "integer-array") kind = "array";
                                    if (kind == "declare-styleable" || kind == "attr") continue;
                                    string key = kind + "/" + name;
                                    if (!map.ContainsKey(key)) map[key] = e;
                                    if (kind == "array" && !map.ContainsKey("array/" + name.Replace('.', '_'))) map["array/" + name.Replace('.', '_')] = e;
                                }
                            }
                        }
                    }
                    values = map;
                    loadedFrom = root;
                    return values;
                }
            }
        }

        private XElement Value(string kind, int id)
        {
            string name = ResourceNames.Name(ResourceNames.KindFromXml(kind), id);
            if (name != null && Values.TryGetValue(kind + "/" + name, out XElement e)) return e;
            throw new NotFoundException("Resource ID #0x" + id.ToString("x") + (name != null ? " (" + kind + "/" + name + ")" : ""));
        }

        /// <summary>Stand-in helper: the text of "@string/x", "@color/x", "@dimen/x", ... (references followed), or null.</summary>
        public string ValueOfReference(string reference)
        {
            for (int depth = 0; depth < 8 && reference != null && (reference.StartsWith("@") || reference.StartsWith("?")); depth++)
            {
                if (!ResourceNames.ParseReference(reference, out string kind, out string name)) return null;
                string xmlKind = kind == "Attribute" ? "attr" : char.ToLowerInvariant(kind[0]) + kind.Substring(1);
                if (!Values.TryGetValue(xmlKind + "/" + name, out XElement e)) return null;
                reference = xmlKind == "string" ? Unescape(e.Value) : e.Value.Trim();
                if (xmlKind == "string") return reference;
            }
            return reference;
        }

        public string GetString(int id)
        {
            XElement e = Value("string", id);
            string v = e.Value;
            if (v.StartsWith("@string/")) return ValueOfReference(v);
            return Unescape(v);
        }

        public string GetString(int id, params object[] formatArgs)
        {
            string s = GetString(id);
            return formatArgs == null || formatArgs.Length == 0 ? s : FormatJava(s, formatArgs);
        }

        public string GetText(int id) => GetString(id);

        public string[] GetStringArray(int id)
        {
            XElement e = Value("array", id);
            return e.Elements("item").Select(i => i.Value.StartsWith("@") ? ValueOfReference(i.Value) ?? i.Value : Unescape(i.Value)).ToArray();
        }

        public int[] GetIntArray(int id)
        {
            XElement e = Value("array", id);
            return e.Elements("item").Select(i => int.Parse(ValueOfReference(i.Value.Trim()) ?? i.Value.Trim(), CultureInfo.InvariantCulture)).ToArray();
        }

        public Color GetColor(int id)
        {
            string v = Value("color", id).Value.Trim();
            if (v.StartsWith("@")) v = ValueOfReference(v);
            return ParseColor(v);
        }

        public Color GetColor(int id, object theme) => GetColor(id);

        public float GetDimension(int id)
        {
            float? f = XmlAttributeSet.DimensionF(Value("dimen", id).Value);
            if (!f.HasValue) throw new NotFoundException("dimen 0x" + id.ToString("x"));
            return f.Value;
        }

        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        public int GetInteger(int id) => int.Parse(ValueOfReference(Value("integer", id).Value.Trim()) ?? "0", CultureInfo.InvariantCulture);
        public bool GetBoolean(int id) => Value("bool", id).Value.Trim() == "true";

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (name == null) return 0;
            int colon = name.IndexOf(':');
            if (colon >= 0) name = name.Substring(colon + 1);
            int slash = name.IndexOf('/');
            if (slash >= 0) { defType = name.Substring(0, slash); name = name.Substring(slash + 1); }
            return defType == null ? 0 : ResourceNames.Id(ResourceNames.KindFromXml(defType), name);
        }

        public string GetResourceEntryName(int id) => ResourceNames.Name(id) ?? throw new NotFoundException("0x" + id.ToString("x"));
        public string GetResourceName(int id)
        {
            string kind = ResourceNames.Kind(id);
            if (kind == null) throw new NotFoundException("0x" + id.ToString("x"));
            return "com.digitalruby.youdoodle:" + (kind == "Attribute" ? "attr" : kind.ToLowerInvariant()) + "/" + ResourceNames.Name(id);
        }
        public string GetResourceTypeName(int id) => ResourceNames.Kind(id)?.ToLowerInvariant() ?? throw new NotFoundException("0x" + id.ToString("x"));

        // ---- drawables ----
        /// <summary>A drawable resource: a bitmap file, or a plain reading of an XML drawable (shape colour, bitmap, first selector/layer item).</summary>
        public Drawable GetDrawable(int id)
        {
            string path = ResourceNames.DrawablePath(id);
            if (path == null)
            {
                string name = ResourceNames.Name("Color", id);
                if (name != null) return new ColorDrawable(GetColor(id));
                throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x") + " (" + (ResourceNames.Name("Drawable", id) ?? "?") + ")");
            }
            return DrawableFromFile(path, 0);
        }

        public Drawable GetDrawable(int id, object theme) => GetDrawable(id);

        private Drawable DrawableFromFile(string path, int depth)
        {
            if (!path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                Bitmap b = BitmapFactory.DecodeFile(path);
                if (b == null) throw new NotFoundException("cannot decode " + path);
                return new BitmapDrawable(this, b);
            }
            XElement root = XDocument.Load(path).Root;
            return DrawableFromXml(root, depth) ?? new ColorDrawable(Color.Transparent);
        }

        private Drawable DrawableFromXml(XElement e, int depth)
        {
            if (e == null || depth > 8) return null;
            XName android(string n) => XName.Get(n, XmlAttributeSet.AndroidNs);
            Drawable Ref(string v)
            {
                if (v == null) return null;
                if (v.StartsWith("#")) return new ColorDrawable(ParseColor(v));
                if (!ResourceNames.ParseReference(v, out string kind, out string name)) return null;
                if (kind == "Color") { string c = ValueOfReference(v); return c != null && c.StartsWith("#") ? new ColorDrawable(ParseColor(c)) : null; }
                string file = ResourceNames.FindFile("drawable", name);
                return file == null ? null : DrawableFromFile(file, depth + 1);
            }
            switch (e.Name.LocalName)
            {
                case "shape":
                    string solid = (string)e.Element("solid")?.Attribute(android("color"));
                    return new ColorDrawable(solid == null ? Color.Transparent : ParseColor(solid.StartsWith("@") ? ValueOfReference(solid) : solid));
                case "color":
                    return Ref((string)e.Attribute(android("color")));
                case "bitmap":
                case "nine-patch":
                    Drawable d = Ref((string)e.Attribute(android("src")));
                    string tile = (string)e.Attribute(android("tileMode"));
                    if (d is BitmapDrawable bd && tile != null && tile != "disabled")
                    {
                        Shader.TileMode mode = tile == "mirror" ? Shader.TileMode.Mirror : tile == "clamp" ? Shader.TileMode.Clamp : Shader.TileMode.Repeat;
                        bd.SetTileModeXY(mode, mode);
                    }
                    return d;
                case "selector":
                case "layer-list":
                case "level-list":
                    foreach (XElement item in e.Elements("item"))
                    {
                        Drawable r = Ref((string)item.Attribute(android("drawable"))) ?? DrawableFromXml(item.Elements().FirstOrDefault(), depth + 1);
                        if (r != null) return r;
                    }
                    return null;
                case "inset":
                case "clip":
                case "scale":
                case "rotate":
                    return Ref((string)e.Attribute(android("drawable"))) ?? DrawableFromXml(e.Elements().FirstOrDefault(), depth + 1);
                default:
                    return null;
            }
        }

        public Stream OpenRawResource(int id)
        {
            string path = ResourceNames.FindFile("raw", ResourceNames.Name("Raw", id)) ?? ResourceNames.DrawablePath(id);
            if (path == null) throw new NotFoundException("0x" + id.ToString("x"));
            return File.OpenRead(path);
        }

        /// <summary>The attributes of a styleable (e.g. Resource.Styleable.SliderWithText) read from a layout element.</summary>
        public TypedArray ObtainAttributes(IAttributeSet set, int[] attrs) => new TypedArray(this, set, attrs);

        // ---- helpers ----
        /// <summary>"#rgb", "#argb", "#rrggbb", "#aarrggbb".</summary>
        public static Color ParseColor(string v)
        {
            if (string.IsNullOrEmpty(v)) return Color.Transparent;
            string h = v.Trim().TrimStart('#');
            if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
            uint n = uint.Parse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (h.Length == 6) n |= 0xFF000000;
            return new Color(unchecked((int)n));
        }

        /// <summary>Android's string escapes: surrounding quotes, \n \t \' \" \\ \@ and \uXXXX; unquoted runs of white space fold to one space.</summary>
        public static string Unescape(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            bool quoted = false, space = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') { quoted = !quoted; continue; }
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    switch (n)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            if (i + 4 < s.Length && int.TryParse(s.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int u)) { sb.Append((char)u); i += 4; }
                            else sb.Append('u');
                            break;
                        default: sb.Append(n); break;
                    }
                    space = false;
                    continue;
                }
                if (!quoted && char.IsWhiteSpace(c))
                {
                    if (!space) sb.Append(' ');
                    space = true;
                    continue;
                }
                space = false;
                sb.Append(c);
            }
            return quoted ? sb.ToString() : sb.ToString().Trim();
        }

        /// <summary>Java's String.format for %s, %d, %f, %.Nf and %n$s positions.</summary>
        private static string FormatJava(string format, object[] args)
        {
            var sb = new StringBuilder();
            int next = 0;
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c != '%' || i + 1 >= format.Length) { sb.Append(c); continue; }
                if (format[i + 1] == '%') { sb.Append('%'); i++; continue; }
                int j = i + 1;
                int argIndex = -1;
                int start = j;
                while (j < format.Length && char.IsDigit(format[j])) j++;
                if (j < format.Length && format[j] == '$' && j > start) { argIndex = int.Parse(format.Substring(start, j - start)) - 1; j++; }
                else j = start;
                int precStart = j;
                while (j < format.Length && (char.IsDigit(format[j]) || format[j] == '.' || format[j] == '-')) j++;
                string prec = format.Substring(precStart, j - precStart);
                if (j >= format.Length) { sb.Append(format.Substring(i)); break; }
                char conv = format[j];
                object arg = argIndex >= 0 ? (argIndex < args.Length ? args[argIndex] : null) : (next < args.Length ? args[next++] : null);
                switch (conv)
                {
                    case 'd': sb.Append(Convert.ToInt64(arg, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); break;
                    case 'f':
                        int dot = prec.IndexOf('.');
                        int digits = dot >= 0 && int.TryParse(prec.Substring(dot + 1), out int dd) ? dd : 6;
                        sb.Append(Convert.ToDouble(arg, CultureInfo.InvariantCulture).ToString("F" + digits, CultureInfo.InvariantCulture));
                        break;
                    default: sb.Append(arg); break;
                }
                i = j;
            }
            return sb.ToString();
        }
    }

    /// <summary>The values of a styleable's attributes on one layout element (app:caption="..." etc.).</summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly Resources res;
        private readonly XmlAttributeSet set;
        private readonly string[] names;

        public TypedArray(Resources res, IAttributeSet set, int[] attrs)
        {
            this.res = res;
            this.set = set as XmlAttributeSet;
            names = StyleableNames(attrs);
        }

        // index -> attribute name: from Resource.Styleable's "<Name>_<attr>" constants for this very array, else from Resource.Attribute ids
        private static string[] StyleableNames(int[] attrs)
        {
            var result = new string[attrs?.Length ?? 0];
            Type styleable = AndroidStub.Host.AppAssembly?.GetType(ResourceNames.ResourceClass + "+Styleable");
            if (styleable != null && attrs != null)
            {
                var fields = styleable.GetFields(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Static);
                var arrayField = fields.FirstOrDefault(f => f.FieldType == typeof(int[]) && ReferenceEquals(f.GetValue(null), attrs));
                if (arrayField != null)
                {
                    string prefix = arrayField.Name + "_";
                    foreach (var f in fields)
                    {
                        if (f.FieldType != typeof(int) || !f.Name.StartsWith(prefix, StringComparison.Ordinal)) continue;
                        int index = (int)f.GetValue(null);
                        if (index >= 0 && index < result.Length) result[index] = f.Name.Substring(prefix.Length);
                    }
                }
            }
            for (int i = 0; i < result.Length; i++)
            {
                if (result[i] == null) result[i] = ResourceNames.Name("Attribute", attrs[i]);
                if (result[i] != null && result[i].StartsWith("android_", StringComparison.Ordinal)) result[i] = "android:" + result[i].Substring(8);
            }
            return result;
        }

        private string Raw(int index)
        {
            if (set == null || index < 0 || index >= names.Length || names[index] == null) return null;
            string n = names[index];
            return n.StartsWith("android:", StringComparison.Ordinal) ? set.Android(n.Substring(8)) : set.App(n);
        }

        public int Length => names.Length;
        public int IndexCount => Enumerable.Range(0, names.Length).Count(i => Raw(i) != null);
        public bool HasValue(int index) => Raw(index) != null;
        public string GetString(int index) => set?.ResolveString(Raw(index));
        public string GetText(int index) => GetString(index);
        public string GetNonResourceString(int index) => Raw(index);
        public bool GetBoolean(int index, bool defValue) { string v = Raw(index); return v == null ? defValue : (res.ValueOfReference(v) ?? v) == "true"; }
        public int GetInt(int index, int defValue) { string v = Raw(index); return v != null && int.TryParse(res.ValueOfReference(v) ?? v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defValue; }
        public int GetInteger(int index, int defValue) => GetInt(index, defValue);
        public float GetFloat(int index, float defValue) => set == null ? defValue : set.ParseFloat(Raw(index), defValue);
        public float GetDimension(int index, float defValue) => XmlAttributeSet.DimensionF(Raw(index)) ?? defValue;
        public int GetDimensionPixelSize(int index, int defValue) { float? f = XmlAttributeSet.DimensionF(Raw(index)); return f.HasValue ? (int)Math.Round(f.Value) : defValue; }
        public int GetDimensionPixelOffset(int index, int defValue) { float? f = XmlAttributeSet.DimensionF(Raw(index)); return f.HasValue ? (int)f.Value : defValue; }
        public Color GetColor(int index, Color defValue) => set?.ResolveColor(Raw(index)) ?? defValue;
        public int GetColor(int index, int defValue) => set?.ResolveColor(Raw(index))?.ToArgb() ?? defValue;
        public int GetResourceId(int index, int defValue) { int id = ResourceNames.IdOfReference(Raw(index)); return id == 0 ? defValue : id; }
        public Drawable GetDrawable(int index) => set?.ResolveDrawable(Raw(index));
        public void Recycle() { }
    }
}
