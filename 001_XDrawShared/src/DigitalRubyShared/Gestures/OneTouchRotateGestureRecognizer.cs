using System;

namespace DigitalRubyShared
{
    /// <summary>
    /// One touch turning around an anchor (e.g. dragging a rotate handle around the center of what it rotates):
    /// begins when the touch moves ThresholdUnits, then RotationDegreesDelta is the turn since the last update
    /// </summary>
    public class OneTouchRotateGestureRecognizer : GestureRecognizer
    {
        private float lastAngle;

        private float Angle()
        {
            return (float)Math.Atan2(FocusY - AnchorY, FocusX - AnchorX);
        }

        protected override void TouchesBegan()
        {
            lastAngle = Angle();
        }

        protected override void TouchesMoved()
        {
            if (State != GestureRecognizerState.Possible)
            {
                float angle = Angle();
                RotationDegreesDelta = AngleDifferenceDegrees(angle, lastAngle);
                lastAngle = angle;
                SetState(GestureRecognizerState.Executing);
            }
            else if (DistanceFromStart >= ThresholdPixels)
            {
                RotationDegreesDelta = 0.0f;
                SetState(GestureRecognizerState.Began);
            }
        }

        /// <summary>
        /// Point to turn around, in the coordinates of the touches (the platform sets it when touches go down)
        /// </summary>
        public float AnchorX { get; set; }
        public float AnchorY { get; set; }

        public float RotationDegreesDelta { get; private set; }
    }
}
