// Part of the Android stand-in (not Android API): the state the host program (stubs/AndroidHost) hands to the stand-in, the device's state (activity stack, shown dialogs, the pending outside request, notifications, clipboard) and the stand-in's way to print what the device would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidStub
{
    public static class Host
    {
        /// <summary>The app's assembly (YouDoodle): its Resource class and its view and activity classes.</summary>
        public static Assembly AppAssembly { get; set; }

        /// <summary>Folder holding the app's Resources/ and Assets/ (the app's build output).</summary>
        public static string AppPath { get; set; } = AppContext.BaseDirectory;

        /// <summary>The application element of the app's AndroidManifest.xml (copied beside Resources/).</summary>
        public static System.Xml.Linq.XElement ManifestApplication =>
            System.Xml.Linq.XDocument.Load(System.IO.Path.Combine(AppPath, "AndroidManifest.xml")).Root.Element("application");

        /// <summary>Folder holding the device's storage (files, cache, external storage, pictures).</summary>
        public static string DataPath { get; set; }

        /// <summary>Where the device prints what it shows (dialogs, toasts, intents sent outside, files written).</summary>
        public static Action<string> Print { get; set; } = Console.WriteLine;

        /// <summary>When set, StatFs reports this many available bytes (to try the low storage warning).</summary>
        public static long? FreeSpaceOverride { get; set; }

        /// <summary>The application object (the app's [Application] class).</summary>
        public static Application Application { get; internal set; }

        /// <summary>Started activities, the top one is shown.</summary>
        public static readonly List<Activity> Activities = new List<Activity>();
        public static Activity CurrentActivity => Activities.Count == 0 ? null : Activities[Activities.Count - 1];

        /// <summary>Shown dialogs, the last one is on top.</summary>
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static Dialog CurrentDialog => Dialogs.Count == 0 ? null : Dialogs[Dialogs.Count - 1];

        /// <summary>An intent for an outside app sent with StartActivityForResult, waiting for `pick FILE` or `cancel`.</summary>
        public sealed class OutsideRequest { public Activity Caller; public int RequestCode; public Intent Intent; }
        public static OutsideRequest PendingRequest { get; internal set; }

        /// <summary>Intents sent to outside apps (newest last), and notifications posted.</summary>
        public static readonly List<Intent> SentIntents = new List<Intent>();
        public static readonly List<Notification> Notifications = new List<Notification>();
        public static ClipData Clip { get; set; }

        /// <summary>Exceptions the app let escape onto the UI thread.</summary>
        public static readonly List<Exception> Crashes = new List<Exception>();

        private static readonly Dictionary<string, object> services = new Dictionary<string, object>();

        /// <summary>Forgets all device state (a new boot of the device; the data folder stays).</summary>
        public static void Reset()
        {
            foreach (ViewRoot r in ViewRoot.All) { ViewRoot.Detach(r.View); }
            Looper.MainLooper.Clear();
            Activities.Clear(); Dialogs.Clear(); SentIntents.Clear(); Notifications.Clear(); Crashes.Clear();
            services.Clear(); Services.Clear(); PendingRequest = null; OutsideApp = null; Clip = null; Application = null; FreeSpaceOverride = null;
        }

        /// <summary>The app's files folder under DataPath; .NET's Personal folder ($HOME/Documents) is the same folder,
        /// as on Xamarin.Android where Personal is the files folder.</summary>
        public const string FilesFolder = "internal/Documents";

        /// <summary>Sets the data folder and points HOME at it, so Environment.SpecialFolder.Personal is FilesDir.</summary>
        public static void SetDataPath(string dataPath)
        {
            DataPath = System.IO.Path.GetFullPath(dataPath);
            System.Environment.SetEnvironmentVariable("HOME", System.IO.Path.Combine(DataPath, "internal"));
            System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Path.Combine(DataPath, "internal", ".config"));
            Folder(FilesFolder);
        }

        public static Java.IO.File Folder(string relative)
        {
            string path = System.IO.Path.Combine(DataPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "androidstub"), relative);
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        internal static object GetSystemService(Context context, string name)
        {
            lock (services)
            {
                if (!services.TryGetValue(name, out object service))
                {
                    service = name switch
                    {
                        Context.ClipboardService => new ClipboardManager(),
                        Context.NotificationService => new NotificationManager(),
                        Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                        Context.MediaProjectionService => new Android.Media.Projection.MediaProjectionManager(),
                        Context.WindowService => new Android.Views.WindowManagerImpl(),
                        _ => null
                    };
                    services[name] = service;
                }
                return service;
            }
        }

        public static void Crash(Exception ex)
        {
            Crashes.Add(ex);
            Print("crash: " + ex);
        }

        /// <summary>Finds the app's activity class an intent names (by its component class), or null for an outside app.</summary>
        private static Type ActivityClass(Intent intent)
        {
            Type t = intent.ComponentType;
            if (t == null && intent.Component != null && AppAssembly != null)
            {
                t = AppAssembly.GetTypes().FirstOrDefault(x => string.Equals(x.FullName, intent.Component.ClassName, StringComparison.OrdinalIgnoreCase));
            }
            return t != null && typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract ? t : null;
        }

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            Type type = ActivityClass(intent);
            if (type == null)
            {
                // an outside app comes to the front: the app is paused and stopped until it returns
                SentIntents.Add(intent);
                Activity from2 = from as Activity ?? CurrentActivity;
                Print("intent sent outside: " + intent + (requestCode >= 0 ? " (answer with `pick FILE` or `cancel`)" : " (`back` returns to the app)"));
                if (requestCode >= 0) { PendingRequest = new OutsideRequest { Caller = from2, RequestCode = requestCode, Intent = intent }; }
                if (OutsideApp == null) { from2?.PerformPause(); from2?.PerformStop(); }
                OutsideApp = intent;
                return;
            }
            Activity caller = from as Activity ?? CurrentActivity;
            // as on Android, the activity starts after the caller's current message (the caller goes on first)
            Looper.MainLooper.Enqueue(() => Start(type, intent, caller, requestCode, caller), 0);
        }

        private static void Start(Type type, Intent intent, Activity caller, int requestCode, Activity shown)
        {
            Activity activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.caller = caller;
            activity.requestCode = requestCode;
            Print("activity started: " + type.Name);
            shown?.PerformPause();
            Launch(activity);
            if (!activity.IsFinishing) { shown?.PerformStop(); }
        }

        /// <summary>Another app, or a tapped notification, starts one of the app's activities (over the shown one); with a
        /// request code, the result it finishes with is printed.</summary>
        public static void StartFromOutside(Intent intent, int requestCode)
        {
            Type type = ActivityClass(intent);
            if (type == null) { Print("no activity of the app for " + intent); return; }
            Start(type, intent, null, requestCode, CurrentActivity);
        }

        /// <summary>Running services of the app, by class.</summary>
        public static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();

        internal static ComponentName StartService(Context from, Intent intent)
        {
            Type type = intent.ComponentType;
            if (type == null || !typeof(Service).IsAssignableFrom(type)) { Print("service intent sent outside: " + intent); return null; }
            if (!Services.TryGetValue(type, out Service service))
            {
                service = (Service)Activator.CreateInstance(type);
                Services[type] = service;
                Print("service started: " + type.Name);
                service.OnCreate();
            }
            service.OnStartCommand(intent, 0, 1);
            return new ComponentName(from?.PackageName, type.FullName);
        }

        internal static bool StopService(Intent intent)
        {
            Type type = intent.ComponentType;
            if (type == null || !Services.TryGetValue(type, out Service service)) { return false; }
            Services.Remove(type);
            Print("service stopped: " + type.Name);
            service.OnDestroy();
            return true;
        }

        /// <summary>Creates the app's [Application] class (if any) and calls its OnCreate.</summary>
        public static void CreateApplication()
        {
            Type appType = AppAssembly?.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttribute<ApplicationAttribute>() != null);
            Application = appType == null ? new Application() : (Application)Activator.CreateInstance(appType);
            Application.OnCreate();
        }

        /// <summary>The activity class with MainLauncher = true.</summary>
        public static Type LauncherActivity() => AppAssembly?.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
            && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>Starts an activity and brings it to the front: OnCreate(null), OnStart, OnResume.</summary>
        public static void Launch(Activity activity)
        {
            Activities.Add(activity);
            activity.PerformCreate();
            if (!activity.IsFinishing) { activity.PerformStart(); }
            if (!activity.IsFinishing && OutsideApp == null) { activity.PerformResume(); }
        }

        /// <summary>The activity finished: it goes, and its caller gets the result and comes back.</summary>
        internal static void Finished(Activity activity)
        {
            bool top = CurrentActivity == activity;
            if (!Activities.Remove(activity)) { return; }
            foreach (Dialog d in Dialogs.Where(d => d.Context == activity).ToList()) { d.Dismiss(); }
            if (activity.created)
            {
                activity.PerformPause();
                activity.PerformStop();
                activity.PerformDestroy();
            }
            if (activity.Window.PeekDecorView() != null) { ViewRoot.Detach(activity.Window.DecorView); }
            Print("activity finished: " + activity.GetType().Name);
            Activity caller = activity.caller;
            if (caller == null && activity.requestCode >= 0) { Print("result to the other app: " + activity.resultCode + " " + activity.resultData); }
            if (caller == null && top && CurrentActivity != null && OutsideApp == null) { caller = CurrentActivity; activity.requestCode = -1; }
            if (caller != null && Activities.Contains(caller))
            {
                bool back = top && CurrentActivity == caller;
                if (back) { caller.PerformRestart(); caller.PerformStart(); }
                if (activity.requestCode >= 0) { caller.PerformActivityResult(activity.requestCode, activity.resultCode, activity.resultData); }
                if (back) { caller.PerformResume(); }
            }
        }

        /// <summary>The outside app in front of the app (its intent), or null.</summary>
        public static Intent OutsideApp { get; private set; }

        /// <summary>Answers the pending outside request (Ok with the data, or Canceled) and returns to the app.</summary>
        public static bool AnswerRequest(Result result, Intent data) => PendingRequest != null && ReturnFromOutside(result, data);

        /// <summary>The outside app closes: the app restarts, hears the result of a pending request, and resumes.</summary>
        public static bool ReturnFromOutside(Result result, Intent data)
        {
            if (OutsideApp == null && PendingRequest == null) { return false; }
            OutsideRequest req = PendingRequest;
            PendingRequest = null;
            OutsideApp = null;
            Activity a = CurrentActivity;
            a?.PerformRestart();
            a?.PerformStart();
            req?.Caller.PerformActivityResult(req.RequestCode, result, data);
            a?.PerformResume();
            return true;
        }

        /// <summary>In the pending chooser the user picks its Nth initial intent (e.g. one of the app's own activities): it is
        /// started for the same request.</summary>
        public static bool ChooseInitialIntent(int n)
        {
            OutsideRequest req = PendingRequest;
            object list = null;
            if (!(req?.Intent.Extras.TryGetValue(Intent.ExtraInitialIntents, out list) == true && list is Android.OS.IParcelable[] a && n >= 0 && n < a.Length && a[n] is Intent chosen)) { return false; }
            PendingRequest = null;
            OutsideApp = null;
            StartActivity(req.Caller, chosen, req.RequestCode);
            return true;
        }

        /// <summary>The device goes to the background: OnPause, OnStop of the shown activity.</summary>
        public static void Pause() { CurrentActivity?.PerformPause(); CurrentActivity?.PerformStop(); }

        /// <summary>The device comes back (from an outside app too, which then answers Canceled): OnRestart, OnStart, OnResume.</summary>
        public static void Resume()
        {
            if (ReturnFromOutside(Result.Canceled, null)) { return; }
            CurrentActivity?.PerformRestart(); CurrentActivity?.PerformStart(); CurrentActivity?.PerformResume();
        }

        /// <summary>The back key: closes an outside app in front (Canceled), else cancels the shown dialog if cancelable,
        /// else calls the activity's OnBackPressed.</summary>
        public static void Back()
        {
            if (ReturnFromOutside(Result.Canceled, null)) { return; }
            Dialog d = CurrentDialog;
            if (d != null)
            {
                if (d.Cancelable) { d.Cancel(); }
                return;
            }
            CurrentActivity?.OnBackPressed();
        }
    }
}
