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

        /// <summary>
        /// Left, the first alignment button
        /// </summary>
        LeftBefore = Left,

        /// <summary>
        /// Center, the second alignment button
        /// </summary>
        LeftCenter = Center,

        /// <summary>
        /// Right, the third alignment button
        /// </summary>
        LeftAfter = Right,

        /// <summary>
        /// Full, the fourth alignment button
        /// </summary>
        RightBefore = Full,

        /// <summary>
        /// Circle, the fifth alignment button
        /// </summary>
        RightCenter = Circle,

        /// <summary>
        /// Circle counter clockwise, the sixth alignment button
        /// </summary>
        RightAfter = CircleCC,

        /// <summary>
        /// Justify, same as full
        /// </summary>
        Justify = Full,

        /// <summary>
        /// Reverse circle, same as circle counter clockwise
        /// </summary>
        ReverseCircle = CircleCC
    }
}
