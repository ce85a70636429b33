// Part of the Android stand-in (not Android API): the root of a window's view tree (activity, dialog or popup): attaches it, runs the
// measure/layout traversal on the main looper, and gives the host views by id name, touches and a description of the tree.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.OS;
using Android.Views;

namespace AndroidStub
{
    public sealed class ViewRoot
    {
        private sealed class WindowToken : Java.Lang.Object, IBinder { }

        private static readonly List<ViewRoot> roots = new List<ViewRoot>();
        private static Handler handler;
        private static long downTime;
        private bool scheduled, inTraversal, attached;

        /// <summary>Milliseconds between frames: PostOnAnimation, animations, and a layout asked for during a layout.</summary>
        public const long FrameMillis = 16;
        public static Handler Handler => handler ??= new Handler(Looper.MainLooper);
        public static IBinder Token { get; } = new WindowToken();

        /// <summary>Every window's root, oldest first (the last is on top).</summary>
        public static IReadOnlyList<ViewRoot> All { get { lock (roots) return roots.ToArray(); } }

        public View View { get; }
        /// <summary>The window's size: -1 the screen's (match_parent), -2 what the view wants within the screen (wrap_content), else pixels.</summary>
        public int WidthSpec { get; set; } = -1;
        public int HeightSpec { get; set; } = -1;
        /// <summary>Where the window is on the screen.</summary>
        public int X { get; set; }
        public int Y { get; set; }

        private ViewRoot(View view) { View = view; }

        /// <summary>Makes a view the root of a window; it is attached (OnAttachedToWindow) and laid out on the main looper, as Android does after the activity resumes or the dialog shows.</summary>
        public static ViewRoot Attach(View view)
        {
            ViewRoot r;
            lock (roots)
            {
                r = roots.FirstOrDefault(x => x.View == view);
                if (r != null) return r;
                roots.Add(r = new ViewRoot(view));
            }
            r.ScheduleTraversal();
            return r;
        }

        /// <summary>Takes a window's root away (a dismissed dialog or popup, a destroyed activity): OnDetachedFromWindow.</summary>
        public static void Detach(View view)
        {
            ViewRoot r;
            lock (roots) { r = roots.FirstOrDefault(x => x.View == view); if (r == null) return; roots.Remove(r); }
            if (r.attached) { r.attached = false; view.DispatchDetachedFromWindow(); }
        }

        /// <summary>The window holding a view, or null.</summary>
        public static ViewRoot Of(View view) { View root = view?.RootView; lock (roots) return roots.FirstOrDefault(x => x.View == root); }

        public void ScheduleTraversal()
        {
            if (scheduled) return;
            scheduled = true;
            Handler.PostDelayed(PerformTraversal, inTraversal ? FrameMillis : 0);
        }

        /// <summary>Attaches the tree the first time, then measures the root at the window's size and lays it out (only what asked for layout is redone).</summary>
        public void PerformTraversal()
        {
            scheduled = false;
            lock (roots) if (!roots.Contains(this)) return;
            if (!attached) { attached = true; View.DispatchAttachedToWindow(); }
            inTraversal = true;
            try
            {
                View.Measure(Spec(WidthSpec, Screen.Width), Spec(HeightSpec, Screen.Height));
                View.Layout(0, 0, View.MeasuredWidth, View.MeasuredHeight);
            }
            finally { inTraversal = false; }
        }

        /// <summary>Runs every pending traversal now (before reading sizes).</summary>
        public static void LayoutAll() { foreach (ViewRoot r in All) if (r.scheduled || r.View.forceLayout) r.PerformTraversal(); }

        /// <summary>Forgets every window (a new boot of the device).</summary>
        public static void Reset() { lock (roots) roots.Clear(); }

        private static int Spec(int size, int screen) => size >= 0 ? View.MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly)
            : View.MeasureSpec.MakeMeasureSpec(screen, size == -1 ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);

        internal static View FindFocus(View v)
        {
            if (v == null || v.HasFocus) return v;
            if (v is ViewGroup g) foreach (View c in g.Children) { View f = FindFocus(c); if (f != null) return f; }
            return null;
        }

        /// <summary>The view with the id of that Resource.Id name in the top-most window that has it shown (else any), or null.</summary>
        public static View FindView(string idName)
        {
            int id = ResourceNames.Id("Id", idName);
            var views = All.Reverse().SelectMany(r => id == 0 ? Enumerable.Empty<View>() : Matches(r.View, id)).ToList();
            return views.FirstOrDefault(v => v.IsShown) ?? views.FirstOrDefault();
        }

        /// <summary>The views with that id in a window, the topmost (last drawn) first.</summary>
        private static IEnumerable<View> Matches(View v, int id)
        {
            if (v is ViewGroup g) { for (int i = g.ChildCount - 1; i >= 0; i--) { foreach (View m in Matches(g.GetChildAt(i), id)) { yield return m; } } }
            if (v.Id == id) { yield return v; }
        }

        /// <summary>Maps a point of a view's own space into its window's (the root's) space.</summary>
        public static void ToWindow(View view, ref float x, ref float y)
        {
            for (View v = view; v.Parent is View p; v = p) { v.MapToParent(ref x, ref y); x -= p.ScrollX; y -= p.ScrollY; }
        }

        /// <summary>A touch as the screen gives it: the points, in the view's own coordinates, go in at the window's root and reach the view
        /// through its parents' dispatch. Down/Move/Up/Cancel for the first pointer; PointerDown/PointerUp name the pointer by actionIndex.</summary>
        public static bool Touch(View view, MotionEventActions action, int actionIndex, int[] pointerIds, float[] xs, float[] ys)
        {
            float[] wx = (float[])xs.Clone(), wy = (float[])ys.Clone();
            for (int i = 0; i < wx.Length; i++) ToWindow(view, ref wx[i], ref wy[i]);
            long now = SystemClock.UptimeMillis();
            if (action == MotionEventActions.Down) downTime = now;
            MotionEvent e = MotionEvent.Obtain(downTime, now, (MotionEventActions)((int)action | (actionIndex << 8)), pointerIds, wx, wy);
            ViewRoot r = Of(view);
            e.SetRaw(r?.X ?? 0, r?.Y ?? 0);
            return view.RootView.DispatchTouchEvent(e);
        }

        /// <summary>The tree under a view, one line a view: class, #id name, "text", [x] checked, size (only visible views).</summary>
        public static string Describe(View view)
        {
            var sb = new StringBuilder();
            void Line(View v, int depth)
            {
                if (v.Visibility != ViewStates.Visible) return;
                sb.Append(' ', depth * 2).Append(v);
                if (v is Android.Widget.TextView t && t.Text.Length > 0) sb.Append(" \"").Append(t.Text.Replace("\n", "\\n")).Append('"');
                if (v is Android.Widget.CompoundButton cb) sb.Append(cb.Checked ? " [x]" : " [ ]");
                if (!v.Enabled) sb.Append(" (disabled)");
                sb.Append(' ').Append(v.Width).Append('x').Append(v.Height).Append('\n');
                if (v is ViewGroup g) foreach (View c in g.Children) Line(c, depth + 1);
            }
            Line(view, 0);
            return sb.ToString();
        }
    }
}
