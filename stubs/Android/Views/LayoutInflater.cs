// Stands in for Android.Views.LayoutInflater and InflateException: builds views from the app's Resources/layout/NAME.xml
// (Android widgets by tag, the app's views by full class name, through their (Context, IAttributeSet) constructor).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using AndroidStub;

namespace Android.Views
{
    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
        public InflateException(string message, Exception inner) : base(message + ": " + inner.Message) { Inner = inner; }
        public Exception Inner { get; }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly string[] Prefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
        private static readonly Dictionary<string, ConstructorInfo> ctors = new Dictionary<string, ConstructorInfo>();
        private static readonly Dictionary<string, XElement> parsed = new Dictionary<string, XElement>();

        protected LayoutInflater(Context context) { Context = context; }

        public virtual Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Inflates Resources/layout/NAME.xml; with a root and attachToRoot the result is added to the root and the root is returned.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            if ((resource >> 16) == 0x0109) return InflateSystemItem(root, attachToRoot);
            string name = ResourceNames.Name("Layout", resource);
            string path = ResourceNames.LayoutPath(resource);
            if (path == null) throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " (layout/" + (name ?? "?") + ") has no file");
            XElement xml = Load(path);
            if (xml.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(xml, root, path);
                return root;
            }
            var attrs = new XmlAttributeSet(xml, path);
            View view = CreateView(xml, attrs, path);
            ViewGroup.LayoutParams lp = root?.GenerateLayoutParams(attrs);
            if (root != null && !attachToRoot) view.LayoutParameters = lp;
            if (view is ViewGroup g) InflateChildren(xml, g, path);
            FinishInflate(view);
            if (root != null && attachToRoot) { root.AddView(view, lp); return root; }
            return view;
        }

        /// <summary>Android's own list item layouts (simple_list_item_1, simple_spinner_item, ...): a TextView with the id text1.</summary>
        private View InflateSystemItem(ViewGroup root, bool attachToRoot)
        {
            int pad = (int)(8 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
            var t = new Android.Widget.TextView(Context) { Id = 16908308 };
            t.SetPadding(pad * 2, pad, pad * 2, pad);
            var lp = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            if (root != null && attachToRoot) { root.AddView(t, lp); return root; }
            t.LayoutParameters = lp;
            return t;
        }

        private static XElement Load(string path)
        {
            lock (parsed)
            {
                if (!parsed.TryGetValue(path, out XElement x))
                {
                    try { x = XDocument.Load(path).Root; }
                    catch (Exception ex) { throw new InflateException("Cannot read " + path, ex); }
                    parsed[path] = x;
                }
                return x;
            }
        }

        private void InflateChildren(XElement parentXml, ViewGroup parent, string path)
        {
            foreach (XElement e in parentXml.Elements())
            {
                string tag = e.Name.LocalName;
                if (tag == "requestFocus" || tag == "tag") continue;
                if (tag == "include") { Include(e, parent, path); continue; }
                if (tag == "merge") throw new InflateException(path + ": <merge /> must be the root element");
                var attrs = new XmlAttributeSet(e, path);
                View child = CreateView(e, attrs, path);
                ViewGroup.LayoutParams lp = parent.GenerateLayoutParams(attrs);
                if (child is ViewGroup g) InflateChildren(e, g, path);
                FinishInflate(child);
                parent.AddView(child, lp);
            }
        }

        private void Include(XElement e, ViewGroup parent, string path)
        {
            string layout = (string)e.Attribute("layout");
            int id = ResourceNames.IdOfReference(layout);
            string file = id != 0 ? ResourceNames.LayoutPath(id) : (ResourceNames.ParseReference(layout, out _, out string n) ? ResourceNames.FindFile("layout", n) : null);
            if (file == null) throw new InflateException(path + ": <include layout=\"" + layout + "\"> names no layout file");
            XElement xml = Load(file);
            if (xml.Name.LocalName == "merge") { InflateChildren(xml, parent, file); return; }
            var attrs = new XmlAttributeSet(xml, file);
            var includeAttrs = new XmlAttributeSet(e, path);
            View view = CreateView(xml, attrs, file);
            ViewGroup.LayoutParams lp;
            // the include's layout_width/height, when given, replace the included root's
            lp = includeAttrs.Android("layout_width") != null && includeAttrs.Android("layout_height") != null
                ? parent.GenerateLayoutParams(includeAttrs) : parent.GenerateLayoutParams(attrs);
            string includeId = includeAttrs.Android("id");
            if (includeId != null) view.Id = ResourceNames.IdOfReference(includeId);
            string vis = includeAttrs.Android("visibility");
            if (vis != null) view.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (view is ViewGroup g) InflateChildren(xml, g, file);
            FinishInflate(view);
            parent.AddView(view, lp);
        }

        private static void FinishInflate(View v) => v.PerformFinishInflate();

        /// <summary>Creates the view of one element through its (Context, IAttributeSet) constructor.</summary>
        protected virtual View CreateView(XElement e, IAttributeSet attrs, string path)
        {
            string tag = e.Name.LocalName;
            if (tag == "view") tag = (string)e.Attribute("class") ?? tag;
            ConstructorInfo ctor = FindConstructor(tag);
            if (ctor == null) throw new InflateException(path + ": Error inflating class " + tag + " (no such view class with a (Context, IAttributeSet) constructor)");
            try
            {
                return (View)ctor.Invoke(new object[] { Context, attrs });
            }
            catch (TargetInvocationException ex)
            {
                throw new InflateException(path + ": Error inflating class " + tag, ex.InnerException ?? ex);
            }
        }

        private static ConstructorInfo FindConstructor(string tag)
        {
            lock (ctors)
            {
                if (ctors.TryGetValue(tag, out ConstructorInfo c)) return c;
                var names = tag.Contains('.') ? new[] { tag } : Prefixes.Select(p => p + tag).ToArray();
                foreach (string name in names)
                {
                    Type t = FindType(name);
                    if (t == null || !typeof(View).IsAssignableFrom(t) || t.IsAbstract) continue;
                    c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
                    if (c != null) break;
                }
                ctors[tag] = c;
                return c;
            }
        }

        private static Type FindType(string name)
        {
            Type t = Host.AppAssembly?.GetType(name) ?? typeof(View).Assembly.GetType(name);
            if (t != null) return t;
            // Java-style names of the app's classes may differ from the C# namespace only in case
            foreach (Assembly a in new[] { Host.AppAssembly, typeof(View).Assembly })
            {
                if (a == null) continue;
                t = a.GetType(name, false, true);
                if (t != null) return t;
            }
            // a nested class written with '$' or '.'
            if (Host.AppAssembly != null)
            {
                string plus = name.Replace('$', '+');
                t = Host.AppAssembly.GetType(plus, false, true);
                if (t != null) return t;
                string simple = name.Substring(name.LastIndexOfAny(new[] { '.', '$', '+' }) + 1);
                var found = Host.AppAssembly.GetTypes().Where(x => x.Name == simple && typeof(View).IsAssignableFrom(x)).ToArray();
                if (found.Length == 1) return found[0];
            }
            return null;
        }
    }
}
