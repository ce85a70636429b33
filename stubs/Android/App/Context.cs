// Stands in for Android.Content.Context and ContextWrapper: the app's resources, assets, folders under the host's data folder, system services.
using System;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string WindowService = "window";
        public const string MediaProjectionService = "media_projection";

        public virtual Resources Resources => Resources.System;
        public virtual AssetManager Assets => Resources.Assets;
        /// <summary>
        /// The package name here is fixed, whereas Android returns the package of the running app.
        /// </summary>
        public virtual string PackageName => "com.digitalruby.youdoodle";
        public virtual Java.IO.File FilesDir => AndroidStub.Host.Folder(AndroidStub.Host.FilesFolder);
        public virtual Java.IO.File CacheDir => AndroidStub.Host.Folder("internal/cache");
        public virtual ContentResolver ContentResolver => new ContentResolver(this);
        public virtual Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();
        public virtual Android.Content.PM.ApplicationInfo ApplicationInfo { get; } = new Android.Content.PM.ApplicationInfo();

        public virtual object GetSystemService(string name) => AndroidStub.Host.GetSystemService(this, name);
        public virtual string GetString(int resId) => Resources.GetString(resId);
        public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs) => new TypedArray(Resources, set, attrs);
        /// <summary>
        /// The style arguments defStyleAttr and defStyleRes are ignored here, whereas Android also
        /// applies values from the default style attribute and the default style resource.
        /// </summary>
        public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => ObtainStyledAttributes(set, attrs);

        public virtual void StartActivity(Intent intent) => AndroidStub.Host.StartActivity(this, intent, -1);
        public virtual ComponentName StartService(Intent service) => AndroidStub.Host.StartService(this, service);
        public virtual bool StopService(Intent service) => AndroidStub.Host.StopService(service);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
    }
}
