using System;

namespace DigitalRubyShared
{
    /// <summary>
    /// One or more taps: touches that are lifted without moving past ThresholdUnits, each following the last within a short time.
    /// Ends (no Began or Executing) when the last tap is lifted.
    /// </summary>
    public class TapGestureRecognizer : GestureRecognizer
    {
        private const int maximumMillisecondsBetweenTaps = 350;

        private int tapCount;
        private long lastTapTime;
        private float firstTapX;
        private float firstTapY;

        protected override void TouchesBegan()
        {
            if (tapCount == 0)
            {
                firstTapX = StartFocusX;
                firstTapY = StartFocusY;
            }
            else if (Math.Abs(StartFocusX - firstTapX) > ThresholdPixels || Math.Abs(StartFocusY - firstTapY) > ThresholdPixels)
            {
                SetState(GestureRecognizerState.Failed);
            }
        }

        protected override void TouchesMoved()
        {
            if (DistanceFromStart > ThresholdPixels)
            {
                SetState(GestureRecognizerState.Failed);
            }
        }

        protected override void TouchesEnded(int remaining)
        {
            if (remaining != 0)
            {
                return;
            }
            TapX = FocusX;
            TapY = FocusY;
            lastTapTime = Now;
            if (++tapCount >= NumberOfTapsRequired)
            {
                tapCount = 0;
                Succeed();
            }
        }

        protected override void TimerElapsed()
        {
            SetState(GestureRecognizerState.Failed);
        }

        protected override void OnReset()
        {
            tapCount = 0;
        }

        public override int TimerDelayMilliseconds
        {
            get { return (tapCount == 0 || Touches.Count != 0 ? -1 : (int)Math.Max(0, lastTapTime + maximumMillisecondsBetweenTaps - Now)); }
        }

        public TapGestureRecognizer()
        {
            NumberOfTapsRequired = 1;
            ThresholdUnits = 0.35f;
        }

        public int NumberOfTapsRequired { get; set; }

        /// <summary>
        /// Where the last tap was lifted, in view coordinates
        /// </summary>
        public float TapX { get; private set; }
        public float TapY { get; private set; }
    }
}
