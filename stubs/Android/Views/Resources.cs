// Stands in for Android.Content.Res (Resources, AssetManager, Configuration, TypedArray): the app's values/ and drawables under Host.AppPath/Resources, its assets under Host.AppPath/Assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidStub;

namespace Android.Content.Res
{
    /// <summary>
    /// Has no members here, unlike Android's Configuration, which carries the locale, orientation,
    /// screen size and other settings.
    /// </summary>
    public class Configuration : Java.Lang.Object { }

    /// <summary>The app's assets: files under Host.AppPath/Assets.</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        /// <summary>Stand-in helper: the file system path of an asset.</summary>
        public static string FullPath(string path) => System.IO.Path.Combine(Host.AppPath ?? AppContext.BaseDirectory, "Assets", (path ?? "").TrimStart('/'));

        public Stream Open(string fileName)
        {
            string full = FullPath(fileName);
            // A missing asset throws .NET's System.IO.FileNotFoundException here; on Android it
            // throws Java's java.io.FileNotFoundException.
            if (!File.Exists(full)) throw new FileNotFoundException("asset not found: " + fileName, fileName);
            return File.OpenRead(full);
        }

        /// <summary>Names of the files and folders in an asset folder (empty when absent).</summary>
        public string[] List(string path)
        {
            string full = FullPath(path);
            return Directory.Exists(full) ? Directory.GetFileSystemEntries(full).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray() : new string[0];
        }
    }

    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string name) : base(name) { } }

        /// <summary>
        /// Resources.System here serves the app's own values and drawables, unlike Android's
        /// Resources.getSystem(), which gives only the system's resources and none of the app's.
        /// </summary>
        private static Resources system;
        private readonly object gate = new object();
        private Dictionary<string, string> values; // "string/name" -> raw text of values/*.xml
        private string loadedFrom;

        /// <summary>The app's one Resources (the stand-in has a single package).</summary>
        public static Resources System => system ??= new Resources();

        public AssetManager Assets { get; } = new AssetManager();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        private Dictionary<string, string> Values
        {
            get
            {
                lock (gate)
                {
                    string root = ResourceNames.ResourcesPath;
                    if (values != null && loadedFrom == root) return values;
                    var map = new Dictionary<string, string>(StringComparer.Ordinal);
                    string dir = global::System.IO.Path.Combine(root, "values");
                    foreach (string file in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0])
                    {
                        foreach (XElement e in XDocument.Load(file).Root.Elements())
                        {
                            string name = (string)e.Attribute("name"), kind = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                            if (name != null && kind != null) map[kind + "/" + name] = kind.EndsWith("array") ? string.Join("\u0001", e.Elements().Select(x => x.Value)) : e.Value;
                        }
                    }
                    loadedFrom = root;
                    return values = map;
                }
            }
        }

        private string Value(string kind, int id)
        {
            string name = ResourceNames.Name(kind.EndsWith("array") ? "Array" : ResourceNames.KindFromXml(kind), id);
            if (name != null && Values.TryGetValue(kind + "/" + name, out string v)) return v;
            throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + kind + "/" + (name ?? "?") + ")");
        }

        /// <summary>Stand-in helper: the value of "@string/x", "@color/x", "@dimen/x" (a string unescaped), or null.</summary>
        public string ValueOfReference(string reference)
        {
            if (!ResourceNames.ParseReference(reference, out string kind, out string name)) return reference;
            kind = kind.ToLowerInvariant();
            return Values.TryGetValue(kind + "/" + name, out string v) ? (kind == "string" ? Unescape(v) : v.Trim()) : null;
        }

        public string GetString(int id) => Unescape(Value("string", id));
        public string[] GetStringArray(int id) => Value("string-array", id).Split('\u0001').Select(ResolveItem).ToArray();
        private string ResolveItem(string v) => v.StartsWith("@") ? ValueOfReference(v) : Unescape(v);
        public Color GetColor(int id) => ParseColor(Value("color", id));

        /// <summary>A drawable resource: its bitmap file decoded as BitmapFactory.DecodeResource does (scaled to the screen's density).</summary>
        public Drawable GetDrawable(int id)
        {
            Bitmap b = BitmapFactory.DecodeResource(this, id);
            if (b == null) throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x") + " (" + (ResourceNames.Name("Drawable", id) ?? "?") + ")");
            return new BitmapDrawable(this, b);
        }

        /// <summary>"#rgb", "#argb", "#rrggbb", "#aarrggbb".</summary>
        public static Color ParseColor(string v)
        {
            string h = (v ?? "").Trim().TrimStart('#');
            if (h.Length <= 4) h = string.Concat(h.Select(c => new string(c, 2)));
            uint n = Convert.ToUInt32(h, 16);
            return new Color(unchecked((int)(h.Length == 6 ? n | 0xFF000000 : n)));
        }

        /// <summary>Android's string escapes: surrounding quotes, \n, \t, \', \", \\; outside quotes white space folds to one space.</summary>
        public static string Unescape(string s)
        {
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') quoted = !quoted;
                else if (c == '\\' && i + 1 < s.Length) { c = s[++i]; sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c); }
                else if (!quoted && char.IsWhiteSpace(c)) { if (sb.Length == 0 || sb[sb.Length - 1] != ' ') sb.Append(' '); }
                else sb.Append(c);
            }
            return sb.ToString().Trim(' ');
        }
    }

    /// <summary>The values of a styleable's attributes (app:caption="..." and such) on one layout element.</summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly XmlAttributeSet set;
        private readonly string[] names;

        public TypedArray(Resources res, IAttributeSet set, int[] attrs)
        {
            this.set = set as XmlAttributeSet;
            names = new string[attrs?.Length ?? 0];
            // index -> attribute name, from Resource.Styleable's NAME_attr constants of this very array
            FieldInfo[] fields = Host.AppAssembly?.GetType(ResourceNames.ResourceClass + "+Styleable")?.GetFields(BindingFlags.Public | BindingFlags.Static) ?? new FieldInfo[0];
            FieldInfo array = fields.FirstOrDefault(f => f.FieldType == typeof(int[]) && ReferenceEquals(f.GetValue(null), attrs));
            foreach (FieldInfo f in fields)
            {
                if (array == null || f.FieldType != typeof(int) || !f.Name.StartsWith(array.Name + "_", StringComparison.Ordinal)) continue;
                int index = (int)f.GetValue(null);
                if (index >= 0 && index < names.Length) names[index] = f.Name.Substring(array.Name.Length + 1);
            }
        }

        private string Raw(int index) => set == null || index < 0 || index >= names.Length || names[index] == null ? null : set.App(names[index]);

        public bool HasValue(int index) => Raw(index) != null;
        public string GetString(int index) => set?.ResolveString(Raw(index));
        public bool GetBoolean(int index, bool defValue) { string v = Raw(index); return v == null ? defValue : v == "true"; }
        public Drawable GetDrawable(int index) => set?.ResolveDrawable(Raw(index));
        /// <summary>
        /// Does nothing here, unlike Android, where Recycle returns the array to a pool and a
        /// second Recycle throws.
        /// </summary>
        public void Recycle() { }
    }
}
