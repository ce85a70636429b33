namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Represents a range of pixels
    /// </summary>
    public struct PixelRange
    {
        /// <summary>
        /// Start of range
        /// </summary>
        public uint Start;

        /// <summary>
        /// Difference between end of range and start, always positive
        /// </summary>
        public uint Diff;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="start">Start of range</param>
        /// <param name="diff">Difference between end of range and start</param>
        public PixelRange(int start, int diff)
        {
            // Negative values wrap to large unsigned numbers. The range is Start up to, but not
            // including, Start + Diff. With Start 5 and Diff 10, index 3 wraps high and index 15
            // gives 10, so both count as outside.
            Start = (uint)start;
            Diff = (uint)diff;
        }
    }

    /// <summary>
    /// Represents an orginal pixel value for restore of flood fill
    /// </summary>
    public struct OriginalPixel
    {
        /// <summary>
        /// The flood filled pixel
        /// </summary>
        public unsafe Color* Pixel;

        /// <summary>
        /// The original pixel at the flood filled pixel place
        /// </summary>
        public Color OrigPixel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pixel">The flood filled pixel</param>
        /// <param name="originalPixel">The original pixel at the flood filled pixel place</param>
        public unsafe OriginalPixel(Color* pixel, Color originalPixel)
        {
            // Pixel must stay valid until OrigPixel is written back to it.
            Pixel = pixel;
            OrigPixel = originalPixel;
        }
    }
}
