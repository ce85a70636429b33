/*
 * Tracks the distance between the first two touches. While the recognizer is Possible, the
 * distance is only compared with the one at touch start. Once it has changed by ThresholdPixels,
 * the recognizer reports Began with a neutral multiplier. After that, every move reports Executing
 * with the ratio to the previous distance.
 */
using System;

namespace DigitalRubyShared
{
    /// <summary>
    /// Two touches pinching: begins when their distance changes by ThresholdUnits, then ScaleMultiplier is the
    /// change of the distance since the last update
    /// </summary>
    public class ScaleGestureRecognizer : GestureRecognizer
    {
        private float startDistance;
        private float lastDistance;

        private float Distance()
        {
            float x = Touches[1].X - Touches[0].X;
            float y = Touches[1].Y - Touches[0].Y;
            return (float)Math.Sqrt((x * x) + (y * y));
        }

        protected override void TouchesBegan()
        {
            // lastDistance is not updated on Began, so the first Executing ratio is measured from
            // this starting distance and includes the threshold change.
            startDistance = lastDistance = Distance();
        }

        protected override void TouchesMoved()
        {
            float distance = Distance();
            if (State != GestureRecognizerState.Possible)
            {
                // Successive ratios compose: 100 to 120 gives 1.2, then 120 to 90 gives 0.75. A
                // zero distance on either side gives 1 rather than dividing by zero.
                ScaleMultiplier = (lastDistance > 0.0f && distance > 0.0f ? distance / lastDistance : 1.0f);
                lastDistance = distance;
                SetState(GestureRecognizerState.Executing);
            }
            else if (Math.Abs(distance - startDistance) >= ThresholdPixels)
            {
                ScaleMultiplier = 1.0f;
                SetState(GestureRecognizerState.Began);
            }
        }

        public ScaleGestureRecognizer()
        {
            MinimumNumberOfTouchesToTrack = 2;
            ScaleMultiplier = 1.0f;
        }

        public float ScaleMultiplier { get; private set; }
    }
}
