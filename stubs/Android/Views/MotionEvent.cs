// Stands in for Android.Views.MotionEvent and MotionEventActions: a touch event with its pointers, in the receiving view's coordinates.
using System;

namespace Android.Views
{
    [Flags]
    public enum MotionEventActions
    {
        Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, HoverMove = 7, Scroll = 8,
        HoverEnter = 9, HoverExit = 10, Mask = 255, PointerIndexMask = 0xff00, PointerIndexShift = 8,
        Pointer1Down = 5, Pointer2Down = 261, Pointer3Down = 517, Pointer1Up = 6, Pointer2Up = 262, Pointer3Up = 518
    }

    [Flags]
    public enum MetaKeyStates { None = 0 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        internal delegate void PointMap(ref float x, ref float y);

        private int[] ids;
        private float[] xs, ys, rawXs, rawYs;

        private MotionEvent() { }

        /// <summary>A event with the given pointers; the pointer index of PointerDown/PointerUp goes in the action's upper byte.</summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, int pointerCount, int[] pointerIds, float[] x, float[] y)
        {
            var e = new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action };
            e.ids = new int[pointerCount]; e.xs = new float[pointerCount]; e.ys = new float[pointerCount];
            Array.Copy(pointerIds, e.ids, pointerCount); Array.Copy(x, e.xs, pointerCount); Array.Copy(y, e.ys, pointerCount);
            e.rawXs = (float[])e.xs.Clone(); e.rawYs = (float[])e.ys.Clone();
            return e;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
            => Obtain(downTime, eventTime, action, 1, new[] { 0 }, new[] { x }, new[] { y });

        public static MotionEvent Obtain(long downTime, long eventTime, int action, float x, float y, int metaState)
            => Obtain(downTime, eventTime, (MotionEventActions)action, 1, new[] { 0 }, new[] { x }, new[] { y });

        public static MotionEvent Obtain(MotionEvent other)
        {
            var e = new MotionEvent { DownTime = other.DownTime, EventTime = other.EventTime, Action = other.Action };
            e.ids = (int[])other.ids.Clone(); e.xs = (float[])other.xs.Clone(); e.ys = (float[])other.ys.Clone();
            e.rawXs = (float[])other.rawXs.Clone(); e.rawYs = (float[])other.rawYs.Clone();
            return e;
        }

        public static MotionEvent ObtainNoHistory(MotionEvent other) => Obtain(other);

        public void Recycle() { }

        public MotionEventActions Action { get; set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public int ActionIndex => ((int)Action & (int)MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public int PointerCount => ids.Length;
        public int HistorySize => 0;
        public MetaKeyStates MetaState => MetaKeyStates.None;
        public int Source => 4098; // touchscreen

        public float X => xs[0];
        public float Y => ys[0];
        public float RawX => rawXs[0];
        public float RawY => rawYs[0];
        public float GetX() => xs[0];
        public float GetY() => ys[0];
        public float GetX(int pointerIndex) => xs[pointerIndex];
        public float GetY(int pointerIndex) => ys[pointerIndex];
        public float GetRawX(int pointerIndex) => rawXs[pointerIndex];
        public float GetRawY(int pointerIndex) => rawYs[pointerIndex];
        public int GetPointerId(int pointerIndex) => ids[pointerIndex];
        public int FindPointerIndex(int pointerId) => Array.IndexOf(ids, pointerId);
        public float Pressure => 1f;
        public float GetPressure(int pointerIndex) => 1f;
        public float Size => 0.1f;
        public float GetSize(int pointerIndex) => 0.1f;
        public float GetTouchMajor(int pointerIndex) => 10f;
        public float GetToolMajor(int pointerIndex) => 10f;
        public float GetOrientation(int pointerIndex) => 0f;

        public void OffsetLocation(float deltaX, float deltaY)
        {
            for (int i = 0; i < xs.Length; i++) { xs[i] += deltaX; ys[i] += deltaY; }
        }

        public void SetLocation(float x, float y) => OffsetLocation(x - xs[0], y - ys[0]);

        /// <summary>Screen coordinates = these coordinates moved by (dx, dy) (the window's place on the screen).</summary>
        internal void SetRaw(float dx, float dy)
        {
            for (int i = 0; i < xs.Length; i++) { rawXs[i] = xs[i] + dx; rawYs[i] = ys[i] + dy; }
        }

        internal void Transform(PointMap map)
        {
            for (int i = 0; i < xs.Length; i++) map(ref xs[i], ref ys[i]);
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder("MotionEvent { action=" + ActionMasked);
            for (int i = 0; i < ids.Length; i++) sb.Append($", id[{i}]={ids[i]}, x[{i}]={xs[i]}, y[{i}]={ys[i]}");
            return sb.Append(" }").ToString();
        }
    }
}
