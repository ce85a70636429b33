using System;

namespace DigitalRubyShared
{
    /// <summary>
    /// Two touches turning: begins when a touch has moved ThresholdUnits around the focus, then RotationDegreesDelta
    /// is the turn since the last update (clockwise on the screen is positive)
    /// </summary>
    public class RotateGestureRecognizer : GestureRecognizer
    {
        private float startAngle;
        private float lastAngle;

        private float Angle()
        {
            return (float)Math.Atan2(Touches[1].Y - Touches[0].Y, Touches[1].X - Touches[0].X);
        }

        protected override void TouchesBegan()
        {
            startAngle = lastAngle = Angle();
        }

        protected override void TouchesMoved()
        {
            float angle = Angle();
            if (State != GestureRecognizerState.Possible)
            {
                RotationDegreesDelta = AngleDifferenceDegrees(angle, lastAngle);
                lastAngle = angle;
                SetState(GestureRecognizerState.Executing);
                return;
            }
            float x = Touches[1].X - Touches[0].X;
            float y = Touches[1].Y - Touches[0].Y;
            float arc = Math.Abs(AngleDifferenceDegrees(angle, startAngle)) * (float)(Math.PI / 180.0) * (float)Math.Sqrt((x * x) + (y * y)) * 0.5f;
            if (arc >= ThresholdPixels)
            {
                RotationDegreesDelta = 0.0f;
                SetState(GestureRecognizerState.Began);
            }
        }

        public RotateGestureRecognizer()
        {
            MinimumNumberOfTouchesToTrack = 2;
        }

        public float RotationDegreesDelta { get; private set; }
    }
}
