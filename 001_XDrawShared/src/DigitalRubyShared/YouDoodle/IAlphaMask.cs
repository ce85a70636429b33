using System;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Alpha mask
    /// </summary>
    public interface IAlphaMask
    {
        /// <summary>
        /// Lock bytes for mask. Always call UnlockBytes after you are done.
        /// </summary>
        /// <returns>Pointer to pixel data</returns>
        IntPtr LockBytes();

        /// <summary>
        /// Unlock the mask after done with the pointer
        /// </summary>
        void UnlockBytes();

        /// <summary>
        /// Fill the mask with a circular mask of alpha
        /// </summary>
        /// <param name="softness">Softness of the circle edge</param>
        void FillWithCircularMask(float softness);

        /// <summary>
        /// Width
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Height
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Return the native object that represents this mask
        /// </summary>
        object NativeObject { get; }
    }
}
