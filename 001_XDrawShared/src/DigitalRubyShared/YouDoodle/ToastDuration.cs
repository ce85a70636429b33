namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Toast duration
    /// </summary>
    public enum ToastDuration
    {
        /// <summary>
        /// Short
        /// </summary>
        Short = 0,

        /// <summary>
        /// Medium
        /// </summary>
        Medium,

        /// <summary>
        /// Long
        /// </summary>
        Long
    }
}
