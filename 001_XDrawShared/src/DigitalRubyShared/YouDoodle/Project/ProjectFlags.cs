using System;

namespace DigitalRubyShared.YouDoodle.Project
{
    /// <summary>
    /// Enumeration of possible project flags
    /// </summary>
    [Flags]
    public enum ProjectFlags : long
    {
        /// <summary>
        /// No flags
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Date created
        /// </summary>
        DateCreated = 0x1
    }
}
