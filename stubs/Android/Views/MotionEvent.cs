// Stands in for Android.Views.MotionEvent and MotionEventActions: a touch event with its pointers, in the receiving view's coordinates.
using System;
using System.Linq;

namespace Android.Views
{
    [Flags]
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255, PointerIndexMask = 0xff00, PointerIndexShift = 8 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        internal delegate void PointMap(ref float x, ref float y);
        private int[] ids;
        private float[] xs, ys, rawXs, rawYs;

        private MotionEvent() { }

        /// <summary>Stand-in helper: an event with its pointers; for PointerDown/PointerUp the pointer's index goes in the action's second byte.</summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, int[] pointerIds, float[] x, float[] y)
            => new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, ids = (int[])pointerIds.Clone(), xs = (float[])x.Clone(), ys = (float[])y.Clone(), rawXs = (float[])x.Clone(), rawYs = (float[])y.Clone() };

        public static MotionEvent Obtain(MotionEvent o)
            => new MotionEvent { DownTime = o.DownTime, EventTime = o.EventTime, Action = o.Action, ids = o.ids, xs = (float[])o.xs.Clone(), ys = (float[])o.ys.Clone(), rawXs = o.rawXs, rawYs = o.rawYs };

        public MotionEventActions Action { get; set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public int ActionIndex => ((int)Action & 0xff00) >> 8;
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public int PointerCount => ids.Length;
        public float X => xs[0];
        public float Y => ys[0];
        /// <summary>Where the first pointer is on the screen.</summary>
        public float RawX => rawXs[0];
        public float RawY => rawYs[0];
        public float GetX() => xs[0];
        public float GetY() => ys[0];
        public float GetX(int pointerIndex) => xs[pointerIndex];
        public float GetY(int pointerIndex) => ys[pointerIndex];
        public int GetPointerId(int pointerIndex) => ids[pointerIndex];
        /// <summary>
        /// Recycle does nothing here, so the event stays usable; on Android it returns the event to
        /// a pool, and the caller must not touch it afterwards.
        /// </summary>
        public void Recycle() { }

        internal void SetRaw(float dx, float dy)
        {
            rawXs = new float[xs.Length]; rawYs = new float[ys.Length];
            for (int i = 0; i < xs.Length; i++) { rawXs[i] = xs[i] + dx; rawYs[i] = ys[i] + dy; }
        }

        internal void Transform(PointMap map) { for (int i = 0; i < xs.Length; i++) map(ref xs[i], ref ys[i]); }

        public override string ToString() => "MotionEvent " + ActionMasked + " " + string.Join(" ", Enumerable.Range(0, ids.Length).Select(i => $"#{ids[i]}({xs[i]},{ys[i]})"));
    }
}
