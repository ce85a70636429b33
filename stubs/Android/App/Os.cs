// Stands in for Android.OS: Build, Bundle, Environment (folders under the host's data folder), StatFs (real free space), and Looper/Handler: the UI thread is one main looper queue on a virtual clock that the host runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.OS
{
    public static class Build
    {
        public static string Model => "AndroidStub";
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Sdk => ((int)SdkInt).ToString();
        }
    }

    public enum BuildVersionCodes
    {
        IceCreamSandwich = 14, JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18, Kitkat = 19,
        Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29
    }

    public interface IParcelable { }
    public interface IBinder { }

    public class Bundle : Java.Lang.Object
    {
    }

    public static class Environment
    {
        public static Java.IO.File DataDirectory => AndroidStub.Host.Folder("internal");
        public static Java.IO.File RootDirectory => AndroidStub.Host.Folder("system");
        public static Java.IO.File ExternalStorageDirectory => AndroidStub.Host.Folder("external");
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => AndroidStub.Host.Folder("external/" + type);
    }

    /// <summary>Free and total space of the drive that holds the path (the real figures of the host machine).</summary>
    public class StatFs : Java.Lang.Object
    {
        private readonly System.IO.DriveInfo drive;
        public StatFs(string path)
        {
            string full = System.IO.Path.GetFullPath(path);
            System.IO.DriveInfo best = null;
            foreach (System.IO.DriveInfo d in System.IO.DriveInfo.GetDrives())
            {
                string root = d.RootDirectory.FullName;
                if (full.StartsWith(root, StringComparison.Ordinal) && (best == null || root.Length > best.RootDirectory.FullName.Length))
                {
                    try { long _ = d.AvailableFreeSpace; best = d; } catch { }
                }
            }
            drive = best ?? new System.IO.DriveInfo(System.IO.Path.GetPathRoot(full));
        }
        public long AvailableBytes => AndroidStub.Host.FreeSpaceOverride ?? drive.AvailableFreeSpace;
        public long TotalBytes => drive.TotalSize;
    }

    /// <summary>The main looper: a queue of (due time, action) on a virtual clock in milliseconds.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        private sealed class Message { public long When; public long Seq; public Action Action; public object Token; }

        private static Looper main;
        private readonly object gate = new object();
        private readonly List<Message> queue = new List<Message>();
        private long seq;
        private LooperSynchronizationContext context = new LooperSynchronizationContext();

        public static Looper MainLooper => main ??= new Looper();
        public static void Prepare() { }

        /// <summary>Makes the calling thread the UI thread: it runs the queue, and async code of the app started on it
        /// continues through the queue.</summary>
        public static void PrepareMainLooper()
        {
            MainLooper.Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(MainLooper.context);
        }

        /// <summary>Drops every queued message (a new boot of the device); the clock goes on.</summary>
        internal void Clear()
        {
            lock (gate) { queue.Clear(); context = new LooperSynchronizationContext(); }
        }

        /// <summary>The thread that runs the queue (the one that created the looper or last ran it).</summary>
        public Thread Thread { get; private set; } = Thread.CurrentThread;

        /// <summary>Virtual time in milliseconds since start.</summary>
        public long Now { get; private set; }

        /// <summary>Number of async void operations started on the UI thread and not yet completed.</summary>
        public int PendingAsync => Volatile.Read(ref context.pending);

        internal void Enqueue(Action action, long delayMs, object token = null)
        {
            lock (gate)
            {
                queue.Add(new Message { When = Now + Math.Max(0, delayMs), Seq = seq++, Action = action, Token = token });
                Monitor.PulseAll(gate);
            }
        }

        internal void Remove(object token, Action action)
        {
            lock (gate) { queue.RemoveAll(m => (token != null && m.Token == token) || (action != null && m.Action == action)); }
        }

        private Message TakeDue()
        {
            lock (gate)
            {
                Message best = null;
                foreach (Message m in queue)
                {
                    if (m.When <= Now && (best == null || m.When < best.When || (m.When == best.When && m.Seq < best.Seq))) { best = m; }
                }
                if (best != null) { queue.Remove(best); }
                return best;
            }
        }

        /// <summary>Runs every message due now. While async void work of the app is pending (real work: files, tasks,
        /// Task.Delay), waits for its continuations, and the clock runs with real time meanwhile (up to limit), so delayed
        /// messages run in their order among them. Gives up after asyncWaitMs of real time without news.</summary>
        public int RunUntilIdle(int asyncWaitMs = 10000, long limit = long.MaxValue)
        {
            PrepareMainLooper();
            int count = 0;
            var quiet = System.Diagnostics.Stopwatch.StartNew();
            while (true)
            {
                Message m = TakeDue();
                if (m != null)
                {
                    count++;
                    try { m.Action(); }
                    catch (Exception ex) { AndroidStub.Host.Crash(ex); }
                    continue;
                }
                if (PendingAsync == 0 || quiet.ElapsedMilliseconds > asyncWaitMs) { break; }
                lock (gate)
                {
                    if (queue.Exists(q => q.When <= Now)) { continue; }
                    long next = Math.Min(limit, queue.Count == 0 ? long.MaxValue : queue.Min(q => q.When));
                    long budget = next - Now;
                    int wait = (int)Math.Max(1, Math.Min(asyncWaitMs, budget));
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    bool news = Monitor.Wait(gate, wait);
                    if (budget > 0) { Now = Math.Min(next, Now + Math.Max(sw.ElapsedMilliseconds, news ? 0 : wait)); }
                    if (news) { quiet.Restart(); }
                }
            }
            return count;
        }

        /// <summary>Advances the virtual clock by ms, running each delayed message at its time.</summary>
        public void Advance(long ms, int asyncWaitMs = 10000)
        {
            long end = Now + ms;
            while (true)
            {
                RunUntilIdle(asyncWaitMs, end);
                long next;
                lock (gate) { next = queue.Count == 0 ? long.MaxValue : queue.Min(q => q.When); }
                if (next > end) { break; }
                Now = Math.Max(Now, next);
            }
            Now = Math.Max(Now, end);
            RunUntilIdle(asyncWaitMs, end);
        }

        /// <summary>Async code of the app started on the UI thread continues through the queue; async void operations
        /// are counted. A context of an earlier boot (Clear) drops what it is given.</summary>
        internal sealed class LooperSynchronizationContext : SynchronizationContext
        {
            internal int pending;
            private bool Stale => MainLooper.context != this;
            public override void Post(SendOrPostCallback d, object state) { if (!Stale) { MainLooper.Enqueue(() => d(state), 0); } }
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == MainLooper.Thread || Stale) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    MainLooper.Enqueue(() => { try { d(state); } finally { done.Set(); } }, 0);
                    done.Wait();
                }
            }
            public override void OperationStarted() => Interlocked.Increment(ref pending);
            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref pending);
                lock (MainLooper.gate) { Monitor.PulseAll(MainLooper.gate); }
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() { Looper = Looper.MainLooper; }
        public Handler(Looper looper) { Looper = looper ?? Looper.MainLooper; }
        public Looper Looper { get; }
        public bool Post(Action action) { Looper.Enqueue(action, 0, this); return true; }
        public bool Post(Java.Lang.IRunnable r) { Looper.Enqueue(r.Run, 0, r); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.Enqueue(action, delayMillis, this); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { Looper.Enqueue(r.Run, delayMillis, r); return true; }
        public void RemoveCallbacks(Java.Lang.IRunnable r) => Looper.Remove(r, null);
        public void RemoveCallbacks(Action action) => Looper.Remove(null, action);
    }

    public static class SystemClock
    {
        public static long UptimeMillis() => Looper.MainLooper.Now;
    }
}
