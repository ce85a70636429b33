namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Toast position
    /// </summary>
    public enum ToastPosition
    {
        /// <summary>
        /// Top
        /// </summary>
        Top = 0,

        /// <summary>
        /// Center
        /// </summary>
        Center,

        /// <summary>
        /// Bottom
        /// </summary>
        Bottom
    }
}
