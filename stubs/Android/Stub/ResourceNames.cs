// Part of the Android stand-in (not Android API): resource id <-> name by reflection on the app's Resource class, and resource file lookup under Host.AppPath/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AndroidStub
{
    public static class ResourceNames
    {
        private static readonly object sync = new object();
        private static Assembly loadedFor;
        // kind ("Layout", "Id", "String", "Drawable", "Menu", "Attribute", "Color", "Style", "Array", ...) -> id -> name
        private static readonly Dictionary<string, Dictionary<int, string>> byId = new Dictionary<string, Dictionary<int, string>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Dictionary<string, int>> byName = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<int, string> kindOf = new Dictionary<int, string>();

        /// <summary>The app's generated Resource class name.</summary>
        public const string ResourceClass = "com.digitalruby.youdoodle.Resource";

        public static string ResourcesPath => Path.Combine(Host.AppPath ?? AppContext.BaseDirectory, "Resources");

        private static void Load()
        {
            Assembly asm = Host.AppAssembly;
            if (asm == null || asm == loadedFor) return;
            lock (sync)
            {
                if (asm == loadedFor) return;
                byId.Clear(); byName.Clear(); kindOf.Clear();
                Type res = asm.GetType(ResourceClass);
                if (res != null)
                {
                    foreach (Type nested in res.GetNestedTypes(BindingFlags.Public))
                    {
                        var ids = new Dictionary<int, string>();
                        var names = new Dictionary<string, int>(StringComparer.Ordinal);
                        foreach (FieldInfo f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                        {
                            if (f.FieldType != typeof(int)) continue;
                            int value = (int)f.GetValue(null);
                            names[f.Name] = value;
                            if (!ids.ContainsKey(value)) ids[value] = f.Name;
                            if (nested.Name != "Styleable" && !kindOf.ContainsKey(value)) kindOf[value] = nested.Name;
                        }
                        byId[nested.Name] = ids;
                        byName[nested.Name] = names;
                    }
                }
                loadedFor = asm;
            }
        }

        /// <summary>Name of resource <paramref name="id"/> of the given kind (e.g. "Id", "Layout"), or null.</summary>
        public static string Name(string kind, int id)
        {
            Load();
            return byId.TryGetValue(kind, out var map) && map.TryGetValue(id, out string n) ? n : null;
        }

        /// <summary>Name of a resource id of any kind, or null.</summary>
        public static string Name(int id)
        {
            Load();
            return kindOf.TryGetValue(id, out string kind) ? Name(kind, id) : null;
        }

        /// <summary>Kind ("Layout", "Id", ...) of a resource id, or null.</summary>
        public static string Kind(int id)
        {
            Load();
            return kindOf.TryGetValue(id, out string kind) ? kind : null;
        }

        /// <summary>Value of Resource.Kind.Name, or 0 when absent.</summary>
        public static int Id(string kind, string name)
        {
            Load();
            if (name == null) return 0;
            if (byName.TryGetValue(kind, out var map))
            {
                if (map.TryGetValue(name, out int v)) return v;
                // aapt turns dots in names into underscores
                if (map.TryGetValue(name.Replace('.', '_'), out v)) return v;
            }
            return 0;
        }

        /// <summary>Resolves "@id/x", "@+id/x", "@string/x", "@android:..." etc. to (kind, name); null when not a reference.</summary>
        public static bool ParseReference(string value, out string kind, out string name)
        {
            kind = name = null;
            if (string.IsNullOrEmpty(value) || (value[0] != '@' && value[0] != '?')) return false;
            string v = value.Substring(1).TrimStart('+');
            int colon = v.IndexOf(':');
            int slash = v.IndexOf('/');
            if (slash < 0) return false;
            if (colon >= 0 && colon < slash) v = v.Substring(colon + 1); // android:drawable/x -> drawable/x (looked up in the app)
            slash = v.IndexOf('/');
            kind = KindFromXml(v.Substring(0, slash));
            name = v.Substring(slash + 1);
            return true;
        }

        /// <summary>Resource id of an XML reference ("@+id/name" -> Resource.Id.name), 0 when absent.</summary>
        public static int IdOfReference(string value)
        {
            return ParseReference(value, out string kind, out string name) ? Id(kind, name) : 0;
        }

        /// <summary>"drawable" -> "Drawable", "attr" -> "Attribute", "id" -> "Id".</summary>
        public static string KindFromXml(string xmlType)
        {
            switch (xmlType)
            {
                case "attr": return "Attribute";
                case "mipmap": return "Mipmap";
                default: return xmlType.Length == 0 ? xmlType : char.ToUpperInvariant(xmlType[0]) + xmlType.Substring(1);
            }
        }

        /// <summary>The file Resources/folder*/name.* (folder "layout", "drawable", "menu", ...; qualified folders like drawable-hdpi too), or null.</summary>
        public static string FindFile(string folder, string name)
        {
            if (name == null) return null;
            string root = ResourcesPath;
            if (!Directory.Exists(root)) return null;
            var dirs = new List<string>();
            string plain = Path.Combine(root, folder);
            if (Directory.Exists(plain)) dirs.Add(plain);
            foreach (string d in Directory.GetDirectories(root, folder + "-*")) dirs.Add(d);
            foreach (string d in dirs)
            {
                foreach (string f in Directory.GetFiles(d, name + ".*"))
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.Ordinal)) return f;
                }
                foreach (string f in Directory.GetFiles(d)) // case differences
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) return f;
                }
            }
            return null;
        }

        /// <summary>File of a Resource.Layout id (Resources/layout/name.xml), or null.</summary>
        public static string LayoutPath(int id) => FindFile("layout", Name("Layout", id));

        /// <summary>File of a Resource.Menu id, or null.</summary>
        public static string MenuPath(int id) => FindFile("menu", Name("Menu", id));

        /// <summary>File of a Resource.Drawable id (png, jpg, webp or xml), or null.</summary>
        public static string DrawablePath(int id) => FindFile("drawable", Name("Drawable", id)) ?? FindFile("mipmap", Name("Mipmap", id));
    }
}
