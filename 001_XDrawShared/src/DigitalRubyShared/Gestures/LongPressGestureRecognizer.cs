/*
 * Times a hold. Enough touches going down stamps pressTime, and the countdown in
 * TimerDelayMilliseconds leads ProcessTimer to TimerElapsed, which begins the gesture. Moving past
 * the threshold first fails it.
 */
using System;

namespace DigitalRubyShared
{
    /// <summary>
    /// Touches held without moving past ThresholdUnits: begins after the hold time, then executes on each move
    /// and ends when lifted
    /// </summary>
    public class LongPressGestureRecognizer : GestureRecognizer
    {
        private const int minimumHoldMilliseconds = 500;

        /// <summary>
        /// A value of -1 means no hold is being timed.
        /// </summary>
        private long pressTime = -1;

        protected override void TouchesBegan()
        {
            pressTime = Now;
        }

        protected override void TouchesMoved()
        {
            if (State != GestureRecognizerState.Possible)
            {
                SetState(GestureRecognizerState.Executing);
            }
            else if (DistanceFromStart > ThresholdPixels)
            {
                SetState(GestureRecognizerState.Failed);
            }
        }

        protected override void TouchesEnded(int remaining)
        {
            // Stops timing so a released press cannot begin later.
            if (remaining < MinimumNumberOfTouchesToTrack)
            {
                pressTime = -1;
            }
        }

        protected override void TimerElapsed()
        {
            // Cleared before Began so the timer reads -1 and cannot fire twice.
            pressTime = -1;
            SetState(GestureRecognizerState.Began);
        }

        protected override void OnReset()
        {
            pressTime = -1;
        }

        public override int TimerDelayMilliseconds
        {
            // With pressTime 1000 and Now 1300, 200 ms remain. At Now 1600 the value clamps to 0,
            // which counts as due.
            get { return (pressTime < 0 ? -1 : (int)Math.Max(0, pressTime + minimumHoldMilliseconds - Now)); }
        }

        public LongPressGestureRecognizer()
        {
            ThresholdUnits = 0.35f;
        }
    }
}
