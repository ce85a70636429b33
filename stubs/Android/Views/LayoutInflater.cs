// Stands in for Android.Views.LayoutInflater and InflateException: builds views from the app's Resources/layout/NAME.xml
// (Android widgets by tag, the app's views by full class name, through their (Context, IAttributeSet) constructor).
using System;
using System.Collections.Generic;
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
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<string, ConstructorInfo> ctors = new Dictionary<string, ConstructorInfo>();

        protected LayoutInflater(Context context) { Context = context; }
        public virtual Context Context { get; }
        /// <summary>
        /// Each call builds a new inflater for the context, whereas Android returns the context's
        /// own layout inflater service.
        /// </summary>
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Inflates Resources/layout/NAME.xml; with a root, the root's layout params are read from the XML; with attachToRoot the view is added to the root and the root is returned.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // Every framework layout id with this prefix gives the same padded TextView, whatever
            // layout it names, whereas Android inflates the layout the id stands for.
            if ((resource >> 16) == 0x0109) return Attach(SystemItem(), root, attachToRoot, new ViewGroup.LayoutParams(-1, -2));
            string path = ResourceNames.LayoutPath(resource) ?? throw new Content.Res.Resources.NotFoundException("layout resource 0x" + resource.ToString("x") + " (" + ResourceNames.Name("Layout", resource) + ") has no file");
            XElement xml = XDocument.Load(path).Root;
            if (xml.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(xml, root, path);
                return root;
            }
            var attrs = new XmlAttributeSet(xml);
            View view = Create(xml, attrs, path);
            if (view is ViewGroup g) InflateChildren(xml, g, path);
            return Attach(view, root, attachToRoot, root?.GenerateLayoutParams(attrs));
        }

        private static View Attach(View view, ViewGroup root, bool attachToRoot, ViewGroup.LayoutParams lp)
        {
            if (root == null) return view;
            if (!attachToRoot) { view.LayoutParameters = lp; return view; }
            root.AddView(view, lp);
            return root;
        }

        private void InflateChildren(XElement parentXml, ViewGroup parent, string path)
        {
            foreach (XElement e in parentXml.Elements())
            {
                // Only <requestFocus> is skipped, and without the focus request Android makes for
                // it; <include> and <fragment>, which Android expands, reach Create and fail
                // there.
                if (e.Name.LocalName == "requestFocus") continue;
                var attrs = new XmlAttributeSet(e);
                View child = Create(e, attrs, path);
                ViewGroup.LayoutParams lp = parent.GenerateLayoutParams(attrs);
                if (child is ViewGroup g) InflateChildren(e, g, path);
                parent.AddView(child, lp);
            }
        }

        /// <summary>Android's own list item layouts (simple_list_item_1, simple_spinner_item): a TextView with the id text1.</summary>
        private View SystemItem()
        {
            int pad = (int)(8 * Content.Res.Resources.System.DisplayMetrics.Density);
            var t = new Android.Widget.TextView(Context) { Id = 16908308 };
            t.SetPadding(pad * 2, pad, pad * 2, pad);
            return t;
        }

        private View Create(XElement e, IAttributeSet attrs, string path)
        {
            string tag = e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName;
            ConstructorInfo ctor;
            lock (ctors)
            {
                if (!ctors.TryGetValue(tag, out ctor))
                {
                    Type t = tag.Contains('.') ? Host.AppAssembly?.GetType(tag) ?? typeof(View).Assembly.GetType(tag)
                        : typeof(View).Assembly.GetType("Android.Widget." + tag) ?? typeof(View).Assembly.GetType("Android.Views." + tag);
                    ctors[tag] = ctor = t?.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
                }
            }
            if (ctor == null) throw new InflateException(path + ": Error inflating class " + tag + " (no view class of that name with a (Context, IAttributeSet) constructor)");
            try { return (View)ctor.Invoke(new object[] { Context, attrs }); }
            catch (TargetInvocationException ex) { throw new InflateException(path + ": Error inflating class " + tag + ": " + ex.InnerException); }
        }
    }
}
