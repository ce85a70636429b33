// Stands in for Android.Content: Intent (action, data, type, extras, component), ComponentName, ContentResolver (opens file and content Uris as files), ClipData/ClipboardManager (keeps its clip), dialog interfaces, and Content.PM.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1, GrantWriteUriPermission = 2, NoHistory = 0x40000000, NewTask = 0x10000000,
        ClearTop = 0x4000000, SingleTop = 0x20000000, ClearTask = 0x8000
    }

    public class Intent : Java.Lang.Object, Android.OS.IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionEdit = "android.intent.action.EDIT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";

        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// This keeps only the class in ComponentType and leaves Component null, whereas Android's
        /// Intent(Context, Class) sets Component to a ComponentName for that class.
        /// </summary>
        public Intent(Context packageContext, Type type) { ComponentType = type; }
        /// <summary>
        /// As with the two-argument form, Component stays null here, whereas Android sets it from
        /// the context and class.
        /// </summary>
        public Intent(string action, Android.Net.Uri uri, Context packageContext, Type type) { Action = action; Data = uri; ComponentType = type; }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Component = o.Component; ComponentType = o.ComponentType; Package = o.Package;
            foreach (var kv in o.extras) { extras[kv.Key] = kv.Value; }
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        public string Package { get; set; }
        /// <summary>The app's activity (or service) class this intent names, when made with a type.</summary>
        public Type ComponentType { get; set; }
        public IReadOnlyDictionary<string, object> Extras => extras;

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }

        private Intent Put(string name, object value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, Android.OS.IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, Android.OS.IParcelable[] value) => Put(name, value);

        public bool HasExtra(string name) => extras.ContainsKey(name);
        private T Get<T>(string name, T defaultValue) => extras.TryGetValue(name, out object v) && v is T t ? t : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => Get(name, defaultValue);
        public int GetIntExtra(string name, int defaultValue) => Get(name, defaultValue);
        public Java.Lang.Object GetParcelableExtra(string name) => Get<object>(name, null) as Java.Lang.Object;

        public static Intent CreateChooser(Intent target, string title)
        {
            Intent chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(Action);
            if (ComponentType != null) { sb.Append(" class=").Append(ComponentType.Name); }
            if (Component != null) { sb.Append(" component=").Append(Component.PackageName).Append('/').Append(Component.ClassName); }
            if (Data != null) { sb.Append(" data=").Append(Data); }
            if (Type != null) { sb.Append(" type=").Append(Type); }
            foreach (var kv in extras.OrderBy(k => k.Key, StringComparer.Ordinal))
            {
                object v = kv.Value;
                string text = v is Intent i ? "{" + i + "}" : v is Array a ? "[" + string.Join(", ", a.Cast<object>()) + "]" : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                sb.Append(' ').Append(kv.Key).Append('=').Append(text);
            }
            return sb.ToString().TrimStart();
        }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context pkg, Type cls) { PackageName = pkg?.PackageName; ClassName = cls.FullName; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    /// <summary>Opens Uris as streams: file Uris, and content Uris of the app's FileProvider, both map to files.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        private readonly Context context;
        public ContentResolver(Context context) { this.context = context; }
        public System.IO.Stream OpenInputStream(Android.Net.Uri uri) => System.IO.File.OpenRead(uri.Scheme != "content" ? uri.Path
            : Android.Support.V4.Content.FileProvider.FileOf(context, uri) ?? throw new Java.IO.FileNotFoundException("No content provider: " + uri));
        /// <summary>
        /// Nothing is deleted here: the selection arguments are printed and 0 is returned, whereas
        /// Android asks the provider to delete the matching rows and returns how many it removed.
        /// </summary>
        public int Delete(Android.Net.Uri url, string where, string[] selectionArgs)
        {
            AndroidStub.Host.Print("media store delete: " + string.Join(", ", selectionArgs ?? new string[0]));
            return 0;
        }
        public string GetType(Android.Net.Uri uri)
        {
            string ext = System.IO.Path.GetExtension(uri.Path ?? string.Empty).ToLowerInvariant();
            // The type comes only from the path's extension, and any other extension gives null,
            // whereas Android asks the Uri's content provider for the type.
            return ext == ".png" ? "image/png" : ext == ".jpg" || ext == ".jpeg" ? "image/jpeg" : ext == ".webp" ? "image/webp" : ext == ".mp4" ? "video/mp4" : null;
        }
    }

    public class ClipData : Java.Lang.Object
    {
        private readonly List<Item> items = new List<Item>();
        public ClipData(string label, string[] mimeTypes, Item item) { Label = label; MimeTypes = mimeTypes; items.Add(item); }
        public string Label { get; }
        public string[] MimeTypes { get; }
        public Item GetItemAt(int index) => items[index];

        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri) { Uri = uri; }
            public Item(string text) { Text = text; }
            public Android.Net.Uri Uri { get; }
            public string Text { get; }
            public override string ToString() => Uri?.ToString() ?? Text;
        }

        public override string ToString() => Label + ": " + string.Join(", ", items);
    }

    /// <summary>The clipboard: keeps the clip (shared with AndroidStub.Host.Clip).</summary>
    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip
        {
            get => AndroidStub.Host.Clip;
            set { AndroidStub.Host.Clip = value; AndroidStub.Host.Print("clipboard: " + value); }
        }
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public static class DialogButtonType
    {
        public const int Positive = -1, Negative = -2, Neutral = -3;
    }
}

namespace Android.Content.PM
{
    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; } = "com.digitalruby.youdoodle";
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string Name { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    [Flags] public enum PackageInfoFlags { Activities = 1, MetaData = 128 }

    /// <summary>The device's package manager: the app is the only package, labelled as its manifest says; no other app answers an
    /// intent by name; the app's activities answer the actions of their [IntentFilter].</summary>
    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureMicrophone = "android.hardware.microphone";

        /// <summary>
        /// Any package name gets version name 1.0 and version code 1 here, whereas Android throws
        /// NameNotFoundException for a package that is not installed and reports the real version.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new PackageInfo { PackageName = packageName, VersionName = "1.0", VersionCode = 1 };
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
        /// <summary>
        /// Only the microphone feature is reported as present here, whereas Android answers from
        /// the device's actual features.
        /// </summary>
        public bool HasSystemFeature(string name) => name == FeatureMicrophone;
        public string GetApplicationLabel(ApplicationInfo info)
        {
            var application = new AndroidStub.XmlAttributeSet(AndroidStub.Host.ManifestApplication);
            return application.ResolveString(application.Android("label"));
        }
        /// <summary>
        /// Matching here uses only the intent's action, so categories, data, type and flags play no
        /// part, whereas Android's intent resolution checks them too.
        /// </summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => (AndroidStub.Host.AppAssembly?.GetTypes() ?? new Type[0])
            .Where(t => t.GetCustomAttributes(typeof(Android.App.IntentFilterAttribute), false).Any(f => ((Android.App.IntentFilterAttribute)f).Actions.Contains(intent.Action)))
            .Select(t => new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = "com.digitalruby.youdoodle", Name = t.FullName } }).ToList();
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, int flags) => QueryIntentActivities(intent, (PackageInfoFlags)flags);
    }
}
