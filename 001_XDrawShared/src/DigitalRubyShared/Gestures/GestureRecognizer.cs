using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DigitalRubyShared
{
    /// <summary>
    /// Raised when a gesture begins, changes or ends
    /// </summary>
    /// <param name="gesture">Gesture</param>
    /// <param name="touches">Current touches, including the ones just lifted when the gesture ends</param>
    public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, ICollection<GestureTouch> touches);

    /// <summary>
    /// Base of the gesture recognizers. The platform feeds touches in through the Process methods, in view coordinates,
    /// and calls ProcessTimer after TimerDelayMilliseconds so that time based gestures (long press, taps) are decided
    /// without further touches. Updated is raised on Began, Executing and Ended.
    /// When a gesture begins, every other gesture that is tracking touches fails (or ends if it is executing)
    /// unless the two were paired with AllowSimultaneousExecution.
    /// </summary>
    public abstract class GestureRecognizer
    {
        private static readonly Stopwatch stopwatch = Stopwatch.StartNew();
        private static readonly List<GestureRecognizer> activeGestures = new List<GestureRecognizer>();

        /// <summary>
        /// Monotonic clock in milliseconds for hold and tap times; the platform sets the clock its delayed calls run on
        /// </summary>
        public static Func<long> Clock { get; set; } = () => stopwatch.ElapsedMilliseconds;

        private readonly List<GestureTouch> touches = new List<GestureTouch>();
        private readonly List<GestureRecognizer> simultaneousGestures = new List<GestureRecognizer>();
        private readonly List<GestureRecognizer> failureDependents = new List<GestureRecognizer>();
        private GestureRecognizer requireGestureRecognizerToFail;
        private List<GestureTouch> pendingTouches;
        private int minimumNumberOfTouchesToTrack = 1;
        private float lastFocusX;
        private float lastFocusY;

        private bool CanStillSucceed
        {
            get
            {
                return State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing || State == GestureRecognizerState.EndPending ||
                    (State == GestureRecognizerState.Possible && (touches.Count != 0 || TimerDelayMilliseconds >= 0));
            }
        }

        private int UpdateTouches(ICollection<GestureTouch> changed)
        {
            int count = 0;
            foreach (GestureTouch t in changed)
            {
                int index = IndexOfTouch(t.Id);
                if (index >= 0)
                {
                    touches[index] = t;
                    count++;
                }
            }
            return count;
        }

        private int IndexOfTouch(int id)
        {
            for (int i = 0; i < touches.Count; i++)
            {
                if (touches[i].Id == id)
                {
                    return i;
                }
            }
            return -1;
        }

        private void CalculateFocus()
        {
            float x = 0.0f, y = 0.0f;
            foreach (GestureTouch t in touches)
            {
                x += t.X;
                y += t.Y;
            }
            FocusX = x / touches.Count;
            FocusY = y / touches.Count;
        }

        private void RestartFocus(bool start)
        {
            CalculateFocus();
            lastFocusX = FocusX;
            lastFocusY = FocusY;
            if (start)
            {
                StartFocusX = FocusX;
                StartFocusY = FocusY;
            }
        }

        private void CheckTime()
        {
            if (State == GestureRecognizerState.Possible && TimerDelayMilliseconds == 0)
            {
                TimerElapsed();
            }
        }

        private void RemoveIfIdle()
        {
            if (touches.Count == 0 && State == GestureRecognizerState.Possible && TimerDelayMilliseconds < 0)
            {
                activeGestures.Remove(this);
            }
        }

        private void Stop()
        {
            if (State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing)
            {
                SetState(GestureRecognizerState.Ended);
            }
            else if (State == GestureRecognizerState.Possible)
            {
                SetState(GestureRecognizerState.Failed);
            }
        }

        private void FinishDependents(bool failed)
        {
            foreach (GestureRecognizer g in failureDependents.ToArray())
            {
                if (g.State == GestureRecognizerState.EndPending)
                {
                    g.SetState(failed ? GestureRecognizerState.Ended : GestureRecognizerState.Failed);
                }
            }
        }

        /// <summary>
        /// Distance of the focus from the start focus
        /// </summary>
        protected float DistanceFromStart
        {
            get { return (float)Math.Sqrt(((FocusX - StartFocusX) * (FocusX - StartFocusX)) + ((FocusY - StartFocusY) * (FocusY - StartFocusY))); }
        }

        /// <summary>
        /// ThresholdUnits in view pixels
        /// </summary>
        protected float ThresholdPixels
        {
            get { return ThresholdUnits * DeviceInfo.UnitMultiplier / (PlatformSpecificViewScale > 0.0f ? PlatformSpecificViewScale : 1.0f); }
        }

        /// <summary>
        /// The tracked touches
        /// </summary>
        protected IList<GestureTouch> Touches
        {
            get { return touches; }
        }

        /// <summary>
        /// Current time in milliseconds
        /// </summary>
        protected static long Now
        {
            get { return Clock(); }
        }

        /// <summary>
        /// Difference of two angles in radians, as degrees in -180..180
        /// </summary>
        protected static float AngleDifferenceDegrees(float angle, float previousAngle)
        {
            double diff = angle - previousAngle;
            while (diff > Math.PI)
            {
                diff -= 2.0 * Math.PI;
            }
            while (diff < -Math.PI)
            {
                diff += 2.0 * Math.PI;
            }
            return (float)(diff * 180.0 / Math.PI);
        }

        /// <summary>
        /// Set the state and raise Updated for Began, Executing and Ended
        /// </summary>
        /// <param name="value">New state</param>
        protected void SetState(GestureRecognizerState value)
        {
            if (value == GestureRecognizerState.Began)
            {
                foreach (GestureRecognizer other in activeGestures.ToArray())
                {
                    if (other != this && !simultaneousGestures.Contains(other))
                    {
                        other.Stop();
                    }
                }
            }
            else if (value == GestureRecognizerState.Failed)
            {
                OnReset();
            }
            State = value;
            if (value != GestureRecognizerState.Failed)
            {
                Updated?.Invoke(this, (ICollection<GestureTouch>)pendingTouches ?? touches);
            }
            if (value == GestureRecognizerState.Ended || value == GestureRecognizerState.Failed)
            {
                pendingTouches = null;
                FinishDependents(value == GestureRecognizerState.Failed);
                if (touches.Count == 0 && State == value)
                {
                    State = GestureRecognizerState.Possible;
                    RemoveIfIdle();
                }
            }
        }

        /// <summary>
        /// End a discrete gesture, or wait with EndPending while RequireGestureRecognizerToFail may still succeed
        /// </summary>
        protected void Succeed()
        {
            if (requireGestureRecognizerToFail != null && requireGestureRecognizerToFail.CanStillSucceed)
            {
                pendingTouches = new List<GestureTouch>(touches);
                State = GestureRecognizerState.EndPending;
            }
            else
            {
                SetState(GestureRecognizerState.Ended);
            }
        }

        /// <summary>
        /// Touches went down while Possible and at least MinimumNumberOfTouchesToTrack are down; StartFocus is set
        /// </summary>
        protected virtual void TouchesBegan() { }

        /// <summary>
        /// Touches moved while Possible with at least MinimumNumberOfTouchesToTrack, or while Began or Executing; DeltaX/Y are set
        /// </summary>
        protected virtual void TouchesMoved() { }

        /// <summary>
        /// Touches are lifted while Possible; the lifted touches are still in Touches
        /// </summary>
        /// <param name="remaining">Number of touches that stay down</param>
        protected virtual void TouchesEnded(int remaining) { }

        /// <summary>
        /// TimerDelayMilliseconds reached 0 while Possible
        /// </summary>
        protected virtual void TimerElapsed() { }

        /// <summary>
        /// Forget gesture specific progress
        /// </summary>
        protected virtual void OnReset() { }

        /// <summary>
        /// Milliseconds until the platform should call ProcessTimer, or -1 if no time based decision is waiting
        /// </summary>
        public virtual int TimerDelayMilliseconds
        {
            get { return -1; }
        }

        /// <summary>
        /// Make the time based decisions that are due
        /// </summary>
        public void ProcessTimer()
        {
            CheckTime();
            RemoveIfIdle();
        }

        /// <summary>
        /// Touches went down
        /// </summary>
        /// <param name="began">Touches</param>
        public void ProcessTouchesBegan(ICollection<GestureTouch> began)
        {
            CheckTime();
            foreach (GestureTouch t in began)
            {
                if (IndexOfTouch(t.Id) >= 0)
                {
                    // the end of the previous touches was lost
                    ProcessTouchesCancelled(touches.ToArray());
                    break;
                }
            }
            touches.AddRange(began);
            if (!activeGestures.Contains(this))
            {
                activeGestures.Add(this);
            }
            if (State == GestureRecognizerState.Possible)
            {
                RestartFocus(true);
                if (touches.Count > MaximumNumberOfTouchesToTrack)
                {
                    SetState(GestureRecognizerState.Failed);
                }
                else if (touches.Count >= MinimumNumberOfTouchesToTrack)
                {
                    TouchesBegan();
                }
            }
            else if (State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing)
            {
                RestartFocus(false);
                if (touches.Count > MaximumNumberOfTouchesToTrack)
                {
                    SetState(GestureRecognizerState.Ended);
                }
            }
        }

        /// <summary>
        /// Touches moved
        /// </summary>
        /// <param name="moved">Touches</param>
        public void ProcessTouchesMoved(ICollection<GestureTouch> moved)
        {
            CheckTime();
            if (UpdateTouches(moved) == 0 || touches.Count < MinimumNumberOfTouchesToTrack ||
                (State != GestureRecognizerState.Possible && State != GestureRecognizerState.Began && State != GestureRecognizerState.Executing))
            {
                return;
            }
            CalculateFocus();
            DeltaX = FocusX - lastFocusX;
            DeltaY = FocusY - lastFocusY;
            TouchesMoved();
            if (State == GestureRecognizerState.Executing)
            {
                lastFocusX = FocusX;
                lastFocusY = FocusY;
            }
        }

        /// <summary>
        /// Touches were lifted
        /// </summary>
        /// <param name="ended">Touches</param>
        public void ProcessTouchesEnded(ICollection<GestureTouch> ended)
        {
            CheckTime();
            int count = UpdateTouches(ended);
            if (count == 0)
            {
                return;
            }
            if (State == GestureRecognizerState.Possible || State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing)
            {
                CalculateFocus();
                int remaining = touches.Count - count;
                if (State == GestureRecognizerState.Possible)
                {
                    TouchesEnded(remaining);
                }
                else if (remaining < MinimumNumberOfTouchesToTrack)
                {
                    SetState(GestureRecognizerState.Ended);
                }
            }
            foreach (GestureTouch t in ended)
            {
                int index = IndexOfTouch(t.Id);
                if (index >= 0)
                {
                    touches.RemoveAt(index);
                }
            }
            if (touches.Count == 0)
            {
                if (State == GestureRecognizerState.Ended || State == GestureRecognizerState.Failed)
                {
                    State = GestureRecognizerState.Possible;
                }
                RemoveIfIdle();
            }
            else if (State != GestureRecognizerState.Ended && State != GestureRecognizerState.Failed)
            {
                RestartFocus(State == GestureRecognizerState.Possible);
            }
        }

        /// <summary>
        /// The platform took the touches away; an executing gesture ends, others reset
        /// </summary>
        /// <param name="cancelled">Touches</param>
        public void ProcessTouchesCancelled(ICollection<GestureTouch> cancelled)
        {
            if (UpdateTouches(cancelled) == 0)
            {
                return;
            }
            if (State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing)
            {
                CalculateFocus();
                SetState(GestureRecognizerState.Ended);
            }
            Reset();
        }

        /// <summary>
        /// Forget all touches and progress and go back to Possible; touches already down are ignored
        /// </summary>
        public void Reset()
        {
            touches.Clear();
            pendingTouches = null;
            OnReset();
            State = GestureRecognizerState.Possible;
            activeGestures.Remove(this);
            FinishDependents(true);
        }

        /// <summary>
        /// Let this gesture and another execute at the same time
        /// </summary>
        /// <param name="other">Other gesture</param>
        public void AllowSimultaneousExecution(GestureRecognizer other)
        {
            if (other != null && !simultaneousGestures.Contains(other))
            {
                simultaneousGestures.Add(other);
                other.simultaneousGestures.Add(this);
            }
        }

        /// <summary>
        /// Number of gestures that have begun and not ended
        /// </summary>
        /// <returns>Count</returns>
        public static int NumberOfGesturesInProgress()
        {
            int count = 0;
            foreach (GestureRecognizer g in activeGestures)
            {
                if (g.State == GestureRecognizerState.Began || g.State == GestureRecognizerState.Executing)
                {
                    count++;
                }
            }
            return count;
        }

        public event GestureRecognizerUpdated Updated;

        public GestureRecognizerState State { get; private set; }

        /// <summary>
        /// The view the gesture is attached to (platform object)
        /// </summary>
        public object PlatformSpecificView { get; set; }

        /// <summary>
        /// Scale of the view on the screen, so thresholds stay the same on the screen when the view is zoomed
        /// </summary>
        public float PlatformSpecificViewScale { get; set; } = 1.0f;

        /// <summary>
        /// Movement threshold in units (inches, via DeviceInfo.UnitMultiplier)
        /// </summary>
        public float ThresholdUnits { get; set; } = 0.1f;

        /// <summary>
        /// Touches needed for the gesture; raises MaximumNumberOfTouchesToTrack if needed
        /// </summary>
        public int MinimumNumberOfTouchesToTrack
        {
            get { return minimumNumberOfTouchesToTrack; }
            set
            {
                minimumNumberOfTouchesToTrack = value;
                MaximumNumberOfTouchesToTrack = Math.Max(MaximumNumberOfTouchesToTrack, value);
            }
        }

        /// <summary>
        /// More touches than this fail (or end) the gesture
        /// </summary>
        public int MaximumNumberOfTouchesToTrack { get; set; } = 1;

        public float FocusX { get; private set; }
        public float FocusY { get; private set; }

        /// <summary>
        /// Focus change of this move; the first Executing move includes the movement that made the gesture begin
        /// </summary>
        public float DeltaX { get; private set; }
        public float DeltaY { get; private set; }

        /// <summary>
        /// Focus where the touches went down
        /// </summary>
        public float StartFocusX { get; private set; }
        public float StartFocusY { get; private set; }

        /// <summary>
        /// This gesture does not end until the other one has failed; if the other one ends, this one fails
        /// </summary>
        public GestureRecognizer RequireGestureRecognizerToFail
        {
            get { return requireGestureRecognizerToFail; }
            set
            {
                if (requireGestureRecognizerToFail != null)
                {
                    requireGestureRecognizerToFail.failureDependents.Remove(this);
                }
                requireGestureRecognizerToFail = value;
                if (value != null)
                {
                    value.failureDependents.Add(this);
                }
            }
        }
    }
}
