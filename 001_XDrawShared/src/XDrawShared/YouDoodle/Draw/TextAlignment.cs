namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Text alignment
    /// </summary>
    public enum TextAlignment : byte
    {
        /// <summary>
        /// Left
        /// </summary>
        Left = 0,

        /// <summary>
        /// Center
        /// </summary>
        Center,

        /// <summary>
        /// Right
        /// </summary>
        Right,

        /// <summary>
        /// Full
        /// </summary>
        Full,

        /// <summary>
        /// Circle
        /// </summary>
        Circle,

        /// <summary>
        /// Circle, counter clockwise
        /// </summary>
        CircleCC,

        LeftBefore,
        LeftCenter,
        LeftAfter,
        RightBefore,
        RightCenter,
        RightAfter,
        Justify = Full,
        ReverseCircle = CircleCC
    }
}
