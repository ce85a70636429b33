namespace DigitalRubyShared
{
    /// <summary>
    /// Touches moving together: begins when the focus moves ThresholdUnits from where the touches went down,
    /// then executes on each move (FocusX/Y, DeltaX/Y) and ends when fewer than MinimumNumberOfTouchesToTrack remain
    /// </summary>
    public class PanGestureRecognizer : GestureRecognizer
    {
        protected override void TouchesMoved()
        {
            if (State != GestureRecognizerState.Possible)
            {
                SetState(GestureRecognizerState.Executing);
            }
            else if (DistanceFromStart >= ThresholdPixels)
            {
                SetState(GestureRecognizerState.Began);
            }
        }
    }
}
