/*
 * Copies and fills raw unmanaged memory through swappable delegates. CopyMemory and SetMemory
 * forward to the installed delegate, which by default is a private routine that moves eight bytes
 * at a time as longs and then handles the leftover zero to seven bytes singly.
 * SetMemoryCopyDelegate swaps the copy routine, with null restoring the default; the fill delegate
 * keeps its default.
 */
using System;

namespace DigitalRubyShared
{
    /// <summary>
    /// Memory utility
    /// </summary>
    public static unsafe class MemoryUtility
    {
        private static unsafe IntPtr MemoryCopyDefault(IntPtr dst, IntPtr src, uint bytes)
        {
            long* dstptr = (long*)dst.ToPointer();
            long* srcptr = (long*)src.ToPointer();
            // The long loop stops at the largest multiple of eight; for 13 bytes it copies one
            // long, and the byte loop below copies the remaining 5, ending at src plus bytes.
            long* end = (long*)((byte*)srcptr + (bytes - (bytes % 8)));

            while (srcptr != end)
            {
                *dstptr++ = *srcptr++;
            }
            byte* dstptr2 = (byte*)dstptr;
            byte* srcptr2 = (byte*)srcptr;
            byte* end2 = (byte*)src.ToPointer() + bytes;
            while (srcptr2 != end2)
            {
                *dstptr2++ = *srcptr2++;
            }
            return dst;
        }

        private static unsafe IntPtr MemorySetDefault(IntPtr dst, int value, uint count)
        {
            byte b = (byte)value;
            long* block = (long*)dst.ToPointer();
            long* end = (long*)((byte*)block + (count - (count % 8)));

            // Only the low byte of value is used; for 0x1AB, b is 0xAB, the shifts put it in four
            // bytes, and the next line mirrors them into the upper half so every byte of the long
            // is 0xAB.
            long longValue = (((long)b) << 24) | (((long)b) << 16) | (((long)b) << 8) | b;
            longValue |= (longValue << 32);
            while (block != end)
            {
                *block++ = longValue;
            }
            byte* byteBlock = (byte*)block;
            byte* byteEnd = ((byte*)dst.ToPointer()) + count;
            while (byteBlock != byteEnd)
            {
                *byteBlock++ = b;
            }
            return dst;
        }

        private static MemoryCopyDelegate memoryCopyDelegate = MemoryCopyDefault;
        private static MemorySetDelegate memorySetDelegate = MemorySetDefault;

        /// <summary>
        /// Set a custom memory copy delegate, pass null to restore default
        /// </summary>
        /// <param name="d">Delegate or null</param>
        public static void SetMemoryCopyDelegate(MemoryCopyDelegate d)
        {
            memoryCopyDelegate = d ?? MemoryCopyDefault;
        }

        /// <summary>
        /// Memory copy
        /// </summary>
        /// <param name="dst">Destination</param>
        /// <param name="src">Src</param>
        /// <param name="bytes">Bytes</param>
        public static void CopyMemory(IntPtr dst, IntPtr src, uint bytes)
        {
            memoryCopyDelegate(dst, src, bytes);
        }

        /// <summary>
        /// Set memory
        /// </summary>
        /// <param name="dst">Destination</param>
        /// <param name="value">Value</param>
        /// <param name="bytes">Bytes</param>
        public static void SetMemory(IntPtr dst, int value, uint bytes)
        {
            memorySetDelegate(dst, value, bytes);
        }
    }
}
