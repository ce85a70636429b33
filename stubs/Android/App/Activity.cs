// Stands in for Android.App.Activity, Application, Service, ActionBar and the manifest attributes: an activity holds its window, intent and result; the host (AndroidStub.Host) calls its lifecycle overrides the way Android does.
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Activity : ContextWrapper
    {
        internal Activity caller;
        internal int requestCode = -1;
        internal Result resultCode = Result.Canceled;
        internal Intent resultData;
        internal bool created, started, resumed;
        private Window window;
        private MenuInflater menuInflater;
        private IMenu optionsMenu;

        public Activity() { }
        public Activity(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        public virtual Intent Intent { get; set; }
        public virtual Window Window => window ??= new Window(this);
        public virtual IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);
        /// <summary>
        /// Always holds an ActionBar here. On Android this property is null when the activity's
        /// theme has no action bar.
        /// </summary>
        public virtual ActionBar ActionBar { get; } = new ActionBar();
        public virtual MenuInflater MenuInflater => menuInflater ??= new MenuInflater(this);
        public virtual Application Application => AndroidStub.Host.Application;
        public virtual bool IsFinishing { get; private set; }
        public virtual bool IsDestroyed { get; private set; }
        private string title;
        public virtual string Title
        {
            get => title ?? System.Reflection.CustomAttributeExtensions.GetCustomAttribute<ActivityAttribute>(GetType())?.Label;
            set => title = value;
        }

        /// <summary>The options menu, created with OnCreateOptionsMenu on first use.</summary>
        public IMenu OptionsMenu
        {
            get
            {
                if (optionsMenu == null)
                {
                    optionsMenu = new Menu(this);
                    OnCreateOptionsMenu(optionsMenu);
                    OnPrepareOptionsMenu(optionsMenu);
                }
                return optionsMenu;
            }
        }

        // lifecycle, called by the host
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();
        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        /// <summary>
        /// OnCreate always gets null here. Android passes the saved state bundle when an activity
        /// is recreated.
        /// </summary>
        internal void PerformCreate() { created = true; OnCreate(null); }
        internal void PerformStart() { if (created && !started && !IsDestroyed) { started = true; OnStart(); } }
        internal void PerformRestart() { if (created && !started && !IsDestroyed) { OnRestart(); } }
        internal void PerformResume()
        {
            if (started && !resumed) { resumed = true; AndroidStub.Host.Print("activity shown: " + GetType().Name); OnResume(); }
        }
        internal void PerformPause() { if (resumed) { resumed = false; OnPause(); } }
        internal void PerformStop() { if (started) { started = false; OnStop(); } }
        internal void PerformDestroy() { if (!IsDestroyed) { IsDestroyed = true; OnDestroy(); } }
        internal void PerformActivityResult(int code, Result result, Intent data) => OnActivityResult(code, result, data);

        // content
        public virtual void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; Window.SetContentView(view); }
        public virtual View FindViewById(int id) => Window.FindViewById(id);
        public virtual T FindViewById<T>(int id) where T : View => Window.FindViewById(id) as T;
        public virtual bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
        public virtual void SetTitle(int titleId) => Title = Resources.GetString(titleId);

        // threads
        public void RunOnUiThread(Action action)
        {
            if (System.Threading.Thread.CurrentThread == Looper.MainLooper.Thread) { action(); }
            else { new Handler(Looper.MainLooper).Post(action); }
        }
        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        // activities
        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidStub.Host.StartActivity(this, intent, requestCode);
        public void SetResult(Result resultCode) { this.resultCode = resultCode; resultData = null; }
        public void SetResult(Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }
        public virtual void Finish()
        {
            if (IsFinishing) { return; }
            IsFinishing = true;
            AndroidStub.Host.Finished(this);
        }
        /// <summary>
        /// Ignores nonRoot and always returns true. On Android, with nonRoot false, the call does
        /// nothing and returns false unless the activity is the root of its task.
        /// </summary>
        public virtual bool MoveTaskToBack(bool nonRoot)
        {
            AndroidStub.Host.Print("app moved to the back");
            AndroidStub.Host.Pause();
            return true;
        }
    }

    public class Application : ContextWrapper
    {
        public Application() { }
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        public static Application Current => AndroidStub.Host.Application;
        public virtual void OnCreate() { }
    }

    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate() { }
        public abstract IBinder OnBind(Intent intent);
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
    }

    public class ActionBar : Java.Lang.Object
    {
        public bool IsShowing { get; private set; } = true;
        public string Title { get; set; }
        public void Hide() => IsShowing = false;
        public void Show() => IsShowing = true;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public Type ParentActivity { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataMimeType { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
    }
}
