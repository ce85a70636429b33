using System;

namespace DigitalRubyShared
{
    /// <summary>
    /// Set a value into memory at a destination pointer
    /// </summary>
    /// <param name="dst">Destination pointer</param>
    /// <param name="value">Value to set</param>
    /// <param name="count">Number of elements to set</param>
    /// <returns>Pointer result</returns>
    public delegate IntPtr MemorySetDelegate(IntPtr dst, Int32 value, UInt32 count);
}
