namespace DigitalRubyShared
{
    /// <summary>
    /// States of a gesture recognizer
    /// </summary>
    public enum GestureRecognizerState
    {
        /// <summary>
        /// Waiting for touches, or tracking touches that have not made the gesture yet
        /// </summary>
        Possible,

        /// <summary>
        /// A continuous gesture has started
        /// </summary>
        Began,

        /// <summary>
        /// A continuous gesture is changing
        /// </summary>
        Executing,

        /// <summary>
        /// The gesture is done
        /// </summary>
        Ended,

        /// <summary>
        /// The gesture is done but waits for RequireGestureRecognizerToFail to fail
        /// </summary>
        EndPending,

        /// <summary>
        /// The touches did not make the gesture; further touches are ignored until all are lifted
        /// </summary>
        Failed
    }
}
