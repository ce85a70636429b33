// The start (not Android API): the device's part. It boots the Android stand-in for YouDoodle in a data folder, starts the app as Android would, runs the main looper, and carries out one typed command at a time, returning what the app showed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidStub;

namespace AndroidHost
{
    public sealed class Device
    {
        /// <summary>Virtual milliseconds the launch runs (the app posts its project creation at 200 and its ads at 1000).</summary>
        public const int LaunchMillis = 1000;

        public const string Help = "commands: click ID | menu ID | touch [ID] down|move|up X Y | touch2 down|move|up X1 Y1 X2 Y2 | "
            + "text ID WORDS (or text WORDS: the edit box of the top window) | item ID N (a list's Nth item) | start ACTIVITY [KEY=INT ..] (another app asks for a result) | notification [N] (tap it or its Nth action) | option N | button N | pick [FILE] | choose N (a chooser's Nth offered app) | cancel | back | pause | resume | views | wait MS | quit";

        private readonly StringBuilder output = new StringBuilder();
        private readonly object outputLock = new object();

        /// <param name="dataFolder">The device's storage (files, cache, external storage and pictures live under it).</param>
        public Device(string dataFolder)
        {
            Host.Reset();
            Host.AppAssembly = typeof(com.digitalruby.youdoodle.Resource).Assembly;
            Host.AppPath = AppFolder(Path.GetDirectoryName(Host.AppAssembly.Location));
            Host.SetDataPath(dataFolder);
            Host.Print = line => { lock (outputLock) { output.AppendLine(line); } };
            ResetAppStatics();
        }

        /// <summary>The folder of the app's output that holds Resources/ and Assets/ (beside the assembly or under src/YouDoodle).</summary>
        public static string AppFolder(string outputFolder)
        {
            string nested = Path.Combine(outputFolder, "src", "YouDoodle");
            return Directory.Exists(Path.Combine(outputFolder, "Resources")) || !Directory.Exists(nested) ? outputFolder : nested;
        }

        public Looper Looper => Looper.MainLooper;
        public Activity Activity => Host.CurrentActivity;
        public bool Quit { get; private set; }

        /// <summary>The view of class AndroidProjectView in the shown activity (touches go to it), or null.</summary>
        public View ProjectView => Find(Activity?.Window.DecorView, v => v.GetType().Name == "AndroidProjectView");

        /// <summary>Creates the app's Application and its launcher activity (OnCreate, OnStart, OnResume) and runs
        /// the first LaunchMillis of its clock. Returns what the app showed.</summary>
        public string Start()
        {
            return Capture(() =>
            {
                Host.CreateApplication();
                Type launcher = Host.LauncherActivity() ?? throw new InvalidOperationException("no activity has MainLauncher = true");
                Activity activity = (Activity)Activator.CreateInstance(launcher);
                activity.Intent = new Intent(Intent.ActionMain);
                Host.Launch(activity);
                Looper.Advance(LaunchMillis);
            });
        }

        /// <summary>Runs one command line, then the looper until idle; returns what the app showed meanwhile.</summary>
        public string Run(string command) => Capture(() => Execute(command.Trim()));

        /// <summary>Runs the action and the looper; returns all the device printed since the last call.</summary>
        private string Capture(Action action)
        {
            System.Threading.SynchronizationContext previous = System.Threading.SynchronizationContext.Current;
            try
            {
                Looper.PrepareMainLooper();
                action();
                Looper.RunUntilIdle();
            }
            catch (Exception ex)
            {
                Host.Crash(ex);
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
            }
            lock (outputLock)
            {
                string text = output.ToString();
                output.Clear();
                return text;
            }
        }

        private void Execute(string line)
        {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) { return; }
            string arg = w.Length > 1 ? line.Substring(line.IndexOf(w[1], w[0].Length, StringComparison.Ordinal)) : null;
            Looper.RunUntilIdle();
            string verb = w[0].ToLowerInvariant();
            if (Host.OutsideApp != null && Array.IndexOf(new[] { "click", "item", "menu", "touch", "touch2", "text", "option", "button" }, verb) >= 0)
            {
                Host.Print("an outside app is in front: " + Host.OutsideApp.Action + " (`back` returns to the app)");
                return;
            }
            switch (verb)
            {
                case "click":
                    View v = Need(FindView(arg), arg);
                    if (v != null && !v.PerformClick()) { Host.Print("nothing happens on " + arg); }
                    break;
                case "item":
                    ViewRoot.LayoutAll();
                    int pos = w.Length > 2 && int.TryParse(w[2], out int q) ? q : 0;
                    if (FindView(w.Length > 1 ? w[1] : null) is Spinner sp && pos < sp.Count) { sp.SetSelection(pos); break; } // a spinner's drop-down: the item is chosen
                    if (Need(FindView(w.Length > 1 ? w[1] : null), arg) is AdapterView list && (pos >= list.Count || !list.PerformItemClick(list.GetChildAt(pos), pos, list.GetItemIdAtPosition(pos)))) { Host.Print("nothing happens on item " + pos); }
                    break;
                case "start":
                    Intent si = new Intent().SetComponent(new ComponentName(Activity?.PackageName, typeof(com.digitalruby.youdoodle.Resource).Namespace + "." + (w.Length > 1 ? w[1] : "")));
                    foreach (string[] kv in w.Skip(2).Select(x => x.Split('='))) { si.PutExtra(kv[0], int.Parse(kv[kv.Length - 1], CultureInfo.InvariantCulture)); }
                    Host.StartFromOutside(si, 0);
                    break;
                case "notification":
                    Android.App.Notification nn = Host.Notifications.LastOrDefault();
                    Android.App.PendingIntent pi = arg == null ? nn?.ContentIntent : nn?.Actions.ElementAtOrDefault(int.TryParse(arg, out int na) ? na : -1)?.Intent;
                    if (pi == null) { Host.Print("no such notification"); } else { Host.StartFromOutside(pi.Intent, -1); }
                    break;
                case "menu":
                    int id = ResourceNames.Id("Id", arg);
                    IMenuItem item = Activity?.OptionsMenu.FindItem(id);
                    if (item == null) { Host.Print("no menu item " + arg); } else { Activity.OnOptionsItemSelected(item); }
                    break;
                case "touch":
                    Touch(w, 1);
                    break;
                case "touch2":
                    Touch(w, 2);
                    break;
                case "text":
                    int space = arg?.IndexOf(' ') ?? -1;
                    string name = space < 0 ? arg : arg.Substring(0, space);
                    View target = FindView(name);
                    string words = space < 0 ? string.Empty : arg.Substring(space + 1);
                    if (target == null && ResourceNames.Id("Id", name ?? string.Empty) == 0)
                    {
                        // no such id: the words go to the edit box of the top window (e.g. a file name dialog's)
                        target = Find(ViewRoot.All.LastOrDefault()?.View, x => x is EditText);
                        words = arg ?? string.Empty;
                    }
                    if (Need(target, name) is TextView t) { t.Text = words; }
                    break;
                case "option":
                case "button":
                    AlertDialog d = Host.Dialogs.OfType<AlertDialog>().LastOrDefault(x => !(x is ProgressDialog));
                    int n = int.TryParse(arg, out int k) ? k : 0;
                    bool done = d != null && (w[0] == "option" ? d.ChooseOption(n) : d.PressButton(n));
                    if (!done) { Host.Print(d == null ? "no dialog is shown" : "the dialog has no " + w[0] + " " + arg); }
                    break;
                case "pick":
                    // pick FILE: the outside app returns Ok with the file's Uri; pick alone: Ok without data (a permission granted)
                    string file = arg == null ? null : Path.GetFullPath(arg);
                    Intent data = file == null ? new Intent() : new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(file)));
                    if (file != null && !File.Exists(file)) { Host.Print("no file " + file); }
                    else if (!Host.AnswerRequest(Result.Ok, data)) { Host.Print("no request is waiting"); }
                    break;
                case "choose":
                    if (!Host.ChooseInitialIntent(int.TryParse(arg, out int ci) ? ci : -1)) { Host.Print("no chooser offers " + arg); }
                    break;
                case "cancel":
                    if (!Host.AnswerRequest(Result.Canceled, null)) { Host.Print("no request is waiting"); }
                    break;
                case "back": Host.Back(); break;
                case "pause": Host.Pause(); break;
                case "resume": Host.Resume(); break;
                case "views": Host.Print(Views()); break;
                case "wait":
                    if (long.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out long ms) && ms >= 0) { Looper.Advance(ms); } else { Host.Print(Help); }
                    break;
                case "quit": Quit = true; Host.Pause(); break;
                default: Host.Print(Help); break;
            }
        }

        /// <summary>touch down|move|up X Y [X2 Y2] on the project view, in its own coordinates (pixels of the drawing at zoom 1).</summary>
        private void Touch(string[] w, int fingers)
        {
            View view = w.Length > 2 && FindView(w[1]) is View named ? named : ProjectView; // touch ID down|move|up X Y: on that view
            if (view != ProjectView) { w = w.Skip(1).ToArray(); }
            if (view == null) { Host.Print("no project view"); return; }
            if (w.Length < 2 + 2 * fingers) { Host.Print(Help); return; }
            float[] xs = new float[fingers], ys = new float[fingers];
            int[] ids = fingers == 1 ? new[] { 0 } : new[] { 0, 1 };
            for (int i = 0; i < fingers; i++)
            {
                xs[i] = float.Parse(w[2 + 2 * i], CultureInfo.InvariantCulture);
                ys[i] = float.Parse(w[3 + 2 * i], CultureInfo.InvariantCulture);
            }
            switch (w[1])
            {
                case "down":
                    ViewRoot.Touch(view, MotionEventActions.Down, 0, new[] { 0 }, new[] { xs[0] }, new[] { ys[0] });
                    if (fingers == 2) { ViewRoot.Touch(view, MotionEventActions.PointerDown, 1, ids, xs, ys); }
                    break;
                case "move":
                    ViewRoot.Touch(view, MotionEventActions.Move, 0, ids, xs, ys);
                    break;
                case "up":
                    if (fingers == 2) { ViewRoot.Touch(view, MotionEventActions.PointerUp, 1, ids, xs, ys); }
                    ViewRoot.Touch(view, MotionEventActions.Up, 0, new[] { 0 }, new[] { xs[0] }, new[] { ys[0] });
                    break;
                default: Host.Print(Help); break;
            }
        }

        /// <summary>The view with that Resource.Id name in the top window that has it (a shown dialog before the activity).</summary>
        public View FindView(string idName) => idName == null ? null : ViewRoot.FindView(idName);

        private static View Need(View v, string name)
        {
            if (v == null) { Host.Print("no view " + name); }
            return v;
        }

        /// <summary>The visible windows (the activity's, then shown dialogs) with their view trees, ids and texts; the dialogs;
        /// the options menu.</summary>
        public string Views()
        {
            ViewRoot.LayoutAll();
            var sb = new StringBuilder();
            foreach (ViewRoot root in ViewRoot.All)
            {
                if (Activity != null && root.View != Activity.Window.PeekDecorView() && Host.Activities.Any(a => a.Window.PeekDecorView() == root.View)) { continue; }
                sb.Append(ViewRoot.Describe(root.View));
            }
            foreach (AlertDialog d in Host.Dialogs.OfType<AlertDialog>()) { sb.AppendLine(d.Describe()); }
            IMenu menu = Activity?.OptionsMenu;
            for (int i = 0; menu != null && i < menu.Size(); i++)
            {
                IMenuItem item = menu.GetItem(i);
                if (item.IsVisible) { sb.Append("menu ").Append(ResourceNames.Name("Id", item.ItemId)).Append(" \"").Append(item.Title).AppendLine("\""); }
            }
            return sb.ToString().TrimEnd();
        }

        private static View Find(View v, Func<View, bool> match)
        {
            if (v == null) { return null; }
            if (match(v)) { return v; }
            if (v is ViewGroup g)
            {
                for (int i = 0; i < g.ChildCount; i++)
                {
                    View f = Find(g.GetChildAt(i), match);
                    if (f != null) { return f; }
                }
            }
            return null;
        }

        /// <summary>A second device in the same process: the app's statics that hold a window, an activity or the
        /// storage folders of the previous one are cleared (Android would start a new process).</summary>
        private static void ResetAppStatics()
        {
            foreach (Type t in Host.AppAssembly.GetTypes())
            {
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsLiteral || t.ContainsGenericParameters) { continue; }
                    bool windowThing = typeof(Context).IsAssignableFrom(f.FieldType) || typeof(View).IsAssignableFrom(f.FieldType);
                    bool baseActivity = t.Name == "BaseActivity" || f.FieldType == t; // a lazy singleton (Injections: the storage paths) is made anew
                    if (windowThing || baseActivity) { f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null); }
                }
            }
            // the settings a new process starts with (until it loads the saved ones)
            typeof(DigitalRubyShared.YouDoodle.Settings).GetMethod("SetupDefaults", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.Invoke(DigitalRubyShared.YouDoodle.Settings.Instance, null);
        }
    }
}
