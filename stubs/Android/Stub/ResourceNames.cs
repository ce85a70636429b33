// Part of the Android stand-in (not Android API): resource id <-> name by reflection on the app's Resource class, and resource files under Host.AppPath/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace AndroidStub
{
    public static class ResourceNames
    {
        /// <summary>The app's generated Resource class.</summary>
        public const string ResourceClass = "com.digitalruby.youdoodle.Resource";

        private static Assembly loadedFor;
        // kind (a nested class of Resource: "Layout", "Id", "String", "Drawable", "Menu", "Color", ...) -> name -> id, and id -> (kind, name)
        private static Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
        private static Dictionary<(string, int), string> names = new Dictionary<(string, int), string>();

        public static string ResourcesPath => Path.Combine(Host.AppPath ?? AppContext.BaseDirectory, "Resources");

        private static void Load()
        {
            Assembly asm = Host.AppAssembly;
            if (asm == null || asm == loadedFor) return;
            var i = new Dictionary<string, Dictionary<string, int>>();
            var n = new Dictionary<(string, int), string>();
            foreach (Type nested in asm.GetType(ResourceClass)?.GetNestedTypes() ?? new Type[0])
            {
                var map = i[nested.Name] = new Dictionary<string, int>();
                foreach (FieldInfo f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int value = (int)f.GetValue(null);
                    map[f.Name] = value;
                    n.TryAdd((nested.Name, value), f.Name);
                }
            }
            ids = i; names = n; loadedFor = asm;
        }

        /// <summary>Name of resource id of the given kind ("Id", "Layout", ...), or null.</summary>
        public static string Name(string kind, int id) { Load(); return names.TryGetValue((kind, id), out string n) ? n : null; }

        /// <summary>Value of Resource.Kind.Name, or 0 when absent.</summary>
        public static int Id(string kind, string name) { Load(); return name != null && ids.TryGetValue(kind, out var m) && m.TryGetValue(name, out int v) ? v : 0; }

        /// <summary>"@+id/x" -> ("Id", "x"), "@string/x" -> ("String", "x"); false when not a reference.</summary>
        public static bool ParseReference(string value, out string kind, out string name)
        {
            kind = name = null;
            int slash = value?.IndexOf('/') ?? -1;
            if (slash < 0 || value[0] != '@') return false;
            kind = KindFromXml(value.Substring(1, slash - 1).TrimStart('+'));
            name = value.Substring(slash + 1);
            return true;
        }

        /// <summary>Resource id of an XML reference ("@+id/name" -> Resource.Id.name), 0 when absent.</summary>
        public static int IdOfReference(string value) => ParseReference(value, out string kind, out string name) ? Id(kind, name) : 0;

        /// <summary>"drawable" -> "Drawable", "id" -> "Id".</summary>
        public static string KindFromXml(string xmlType) => xmlType.Length == 0 ? xmlType : char.ToUpperInvariant(xmlType[0]) + xmlType.Substring(1);

        /// <summary>The file Resources/folder/name.* (or in a qualified folder such as drawable-hdpi), or null.</summary>
        public static string FindFile(string folder, string name)
        {
            if (name == null || !Directory.Exists(ResourcesPath)) return null;
            return Directory.GetDirectories(ResourcesPath, folder + "*").OrderBy(d => d.Length)
                .SelectMany(d => Directory.GetFiles(d, name + ".*")).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        public static string LayoutPath(int id) => FindFile("layout", Name("Layout", id));
        public static string MenuPath(int id) => FindFile("menu", Name("Menu", id));
        public static string DrawablePath(int id) => FindFile("drawable", Name("Drawable", id));
    }
}
