// Part of the Android stand-in (not Android API): the root of a window's view tree (activity, dialog or popup) - attaches it,
// runs the measure/layout traversal on the main looper, draws it on request, and gives the host touches and clicks by view.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace AndroidStub
{
    public sealed class ViewRoot
    {
        private sealed class WindowToken : Java.Lang.Object, IBinder { }

        private static readonly List<ViewRoot> roots = new List<ViewRoot>();
        private static Handler handler;
        private bool scheduled, inTraversal, attached;

        /// <summary>Milliseconds between frames (PostOnAnimation, traversals asked for during a traversal).</summary>
        public const long FrameMillis = 16;

        public static Handler Handler => handler ??= new Handler(Looper.MainLooper);
        public static IBinder Token { get; } = new WindowToken();

        /// <summary>Every window root, oldest first (the last one is on top).</summary>
        public static IReadOnlyList<ViewRoot> All { get { lock (roots) return roots.ToArray(); } }

        public View View { get; }

        /// <summary>The size the root is laid out at: -1 (match_parent) takes the screen, -2 (wrap_content) takes what the view wants.</summary>
        public int WidthSpec { get; set; } = -1;
        public int HeightSpec { get; set; } = -1;

        /// <summary>Where the root sits on the screen (a popup's location).</summary>
        public int X { get; set; }
        public int Y { get; set; }

        private ViewRoot(View view) { View = view; }

        /// <summary>Makes a view the root of a window: it is attached (OnAttachedToWindow) and laid out on the main looper, as Android does after the activity resumes.</summary>
        public static ViewRoot Attach(View view)
        {
            ViewRoot r = OfRoot(view);
            if (r != null) return r;
            r = new ViewRoot(view);
            lock (roots) roots.Add(r);
            Handler.Post(() =>
            {
                if (!r.attached && Contains(r)) { r.attached = true; view.DispatchAttachedToWindow(); }
            });
            r.ScheduleTraversal();
            return r;
        }

        /// <summary>Removes a window root (a dismissed dialog or popup, a destroyed activity): OnDetachedFromWindow.</summary>
        public static void Detach(View view)
        {
            ViewRoot r = OfRoot(view);
            if (r == null) return;
            lock (roots) roots.Remove(r);
            if (r.attached) { r.attached = false; view.DispatchDetachedFromWindow(); }
        }

        private static bool Contains(ViewRoot r) { lock (roots) return roots.Contains(r); }
        private static ViewRoot OfRoot(View root) { lock (roots) return roots.FirstOrDefault(x => x.View == root); }

        /// <summary>The window root holding a view, or null when the view is in no window.</summary>
        public static ViewRoot Of(View view) => view == null ? null : OfRoot(view.RootView);

        public void ScheduleTraversal()
        {
            if (scheduled) return;
            scheduled = true;
            Handler.PostDelayed(PerformTraversal, inTraversal ? FrameMillis : 0);
        }

        /// <summary>Measures the root at the window's size and lays it out (only what asked for layout is redone).</summary>
        public void PerformTraversal()
        {
            scheduled = false;
            if (!Contains(this)) return;
            if (!attached) { attached = true; View.DispatchAttachedToWindow(); }
            inTraversal = true;
            try
            {
                int w = Spec(WidthSpec, Screen.Width), h = Spec(HeightSpec, Screen.Height);
                View.Measure(w, h);
                View.Layout(0, 0, View.MeasuredWidth, View.MeasuredHeight);
            }
            finally { inTraversal = false; }
        }

        private static int Spec(int size, int screen)
        {
            if (size >= 0) return View.MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
            return View.MeasureSpec.MakeMeasureSpec(screen, size == -1 ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);
        }

        /// <summary>Runs every pending traversal now (the host may call it before reading sizes).</summary>
        public static void LayoutAll()
        {
            foreach (ViewRoot r in All) if (r.scheduled || r.View.forceLayout) r.PerformTraversal();
        }

        /// <summary>Draws the window into a new bitmap of its size.</summary>
        public Bitmap DrawToBitmap()
        {
            Bitmap b = Bitmap.CreateBitmap(Math.Max(1, View.Width), Math.Max(1, View.Height), Bitmap.Config.Argb8888);
            var c = new Canvas(b);
            View.Draw(c);
            return b;
        }

        // ---- focus ----
        internal static View FindFocus(View root)
        {
            if (root == null) return null;
            if (root.IsFocused) return root;
            if (root is ViewGroup g)
            {
                for (int i = 0; i < g.ChildCount; i++)
                {
                    View f = FindFocus(g.GetChildAt(i));
                    if (f != null) return f;
                }
            }
            return null;
        }

        // ---- host helpers ----
        /// <summary>The view with the id of that Resource.Id name in the top-most window that has it (visible ones first), or null.</summary>
        public static View FindView(string idName)
        {
            int id = ResourceNames.Id("Id", idName);
            if (id == 0) return null;
            var all = All;
            for (int pass = 0; pass < 2; pass++)
            {
                for (int i = all.Count - 1; i >= 0; i--)
                {
                    View v = all[i].View.FindViewById(id);
                    if (v != null && (pass == 1 || v.IsShown)) return v;
                }
            }
            return null;
        }

        /// <summary>Where a point of a view's own space is in its window (the root's space).</summary>
        public static void ToWindow(View view, ref float x, ref float y)
        {
            for (View v = view; v.Parent is View p; v = p)
            {
                v.MapToParent(ref x, ref y);
                x -= p.ScrollX; y -= p.ScrollY;
            }
        }

        /// <summary>Sends a touch to a view's window as the screen would: the points are given in the view's own
        /// coordinates, go in at the window's root and reach the view through its parents' dispatch.
        /// The first pointer's action is Down/Move/Up/Cancel; PointerDown/PointerUp use actionIndex.</summary>
        public static bool Touch(View view, MotionEventActions action, int actionIndex, int[] pointerIds, float[] xs, float[] ys)
        {
            View root = view.RootView;
            float[] wx = (float[])xs.Clone(), wy = (float[])ys.Clone();
            for (int i = 0; i < wx.Length; i++) ToWindow(view, ref wx[i], ref wy[i]);
            long now = SystemClock.UptimeMillis();
            if (action == MotionEventActions.Down) downTime = now;
            var a = (MotionEventActions)((int)action | (actionIndex << 8));
            MotionEvent e = MotionEvent.Obtain(downTime, now, a, pointerIds.Length, pointerIds, wx, wy);
            ViewRoot r = Of(view);
            e.SetRaw(r?.X ?? 0, r?.Y ?? 0);
            return root.DispatchTouchEvent(e);
        }

        private static long downTime;

        /// <summary>One finger: Down, Move or Up at (x, y) of the view's own space.</summary>
        public static bool Touch(View view, MotionEventActions action, float x, float y)
            => Touch(view, action, 0, new[] { 0 }, new[] { x }, new[] { y });

        /// <summary>A tap at the middle of the view, through the window (Down then Up).</summary>
        public static bool Tap(View view)
        {
            float x = view.Width / 2f, y = view.Height / 2f;
            bool a = Touch(view, MotionEventActions.Down, x, y);
            bool b = Touch(view, MotionEventActions.Up, x, y);
            return a || b;
        }

        /// <summary>The visible tree under a view, one line a view: class, id name, text, size.</summary>
        public static string Describe(View view, bool visibleOnly = true)
        {
            var sb = new System.Text.StringBuilder();
            Describe(view, 0, visibleOnly, sb);
            return sb.ToString();
        }

        private static void Describe(View v, int depth, bool visibleOnly, System.Text.StringBuilder sb)
        {
            if (visibleOnly && v.Visibility != ViewStates.Visible) return;
            sb.Append(new string(' ', depth * 2)).Append(v.GetType().Name);
            string id = v.Id != -1 ? ResourceNames.Name("Id", v.Id) : null;
            if (id != null) sb.Append(" #").Append(id);
            if (v is Android.Widget.TextView t && !string.IsNullOrEmpty(t.Text)) sb.Append(" \"").Append(t.Text.Replace("\n", "\\n")).Append('"');
            if (v is Android.Widget.CompoundButton cb) sb.Append(cb.Checked ? " [x]" : " [ ]");
            if (!v.Enabled) sb.Append(" (disabled)");
            sb.Append(' ').Append(v.Width).Append('x').Append(v.Height).Append('\n');
            if (v is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) Describe(g.GetChildAt(i), depth + 1, visibleOnly, sb);
        }
    }
}
