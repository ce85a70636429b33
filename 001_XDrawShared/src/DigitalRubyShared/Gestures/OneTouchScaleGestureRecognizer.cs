using System;

namespace DigitalRubyShared
{
    /// <summary>
    /// One touch moving to or from an anchor (e.g. dragging a resize handle): begins when the touch moves ThresholdUnits,
    /// then ScaleMultiplier is the change of its distance from the anchor since the last update, times ZoomSpeed
    /// </summary>
    public class OneTouchScaleGestureRecognizer : GestureRecognizer
    {
        private float lastDistance;

        private float Distance()
        {
            return (float)Math.Sqrt(((FocusX - AnchorX) * (FocusX - AnchorX)) + ((FocusY - AnchorY) * (FocusY - AnchorY)));
        }

        protected override void TouchesBegan()
        {
            lastDistance = Distance();
        }

        protected override void TouchesMoved()
        {
            if (State != GestureRecognizerState.Possible)
            {
                float distance = Distance();
                ScaleMultiplier = (lastDistance > 0.0f && distance > 0.0f ? 1.0f + (((distance / lastDistance) - 1.0f) * ZoomSpeed) : 1.0f);
                lastDistance = distance;
                SetState(GestureRecognizerState.Executing);
            }
            else if (DistanceFromStart >= ThresholdPixels)
            {
                ScaleMultiplier = 1.0f;
                SetState(GestureRecognizerState.Began);
            }
        }

        public OneTouchScaleGestureRecognizer()
        {
            ZoomSpeed = 1.0f;
            ScaleMultiplier = 1.0f;
        }

        /// <summary>
        /// Point to scale from, in the coordinates of the touches (the platform sets it when touches go down)
        /// </summary>
        public float AnchorX { get; set; }
        public float AnchorY { get; set; }

        public float ZoomSpeed { get; set; }
        public float ScaleMultiplier { get; private set; }
    }
}
