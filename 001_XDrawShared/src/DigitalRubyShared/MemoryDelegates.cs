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

    /// <summary>
    /// Copy count bytes from a source pointer to a destination pointer
    /// </summary>
    /// <param name="dst">Destination pointer</param>
    /// <param name="src">Source pointer</param>
    /// <param name="count">Number of bytes to copy</param>
    /// <returns>Pointer result</returns>
    public delegate IntPtr MemoryCopyDelegate(IntPtr dst, IntPtr src, UInt32 count);
}
