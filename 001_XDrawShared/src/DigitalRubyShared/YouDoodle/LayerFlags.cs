using System;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Enumeration of possible layer flags
    /// </summary>
    [Flags]
    public enum LayerFlags : long
    {
        /// <summary>
        /// No flags
        /// </summary>
        None = 0x0,
    }
}
