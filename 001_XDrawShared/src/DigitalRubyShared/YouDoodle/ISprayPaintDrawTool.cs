namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Spray paint draw tool
    /// </summary>
    public interface ISprayPaintDrawTool
    {
        /// <summary>
        /// Density
        /// </summary>
        float Density { get; }

        /// <summary>
        /// Density multiplier
        /// </summary>
        float DensityMultiplier { get; }

        /// <summary>
        /// Radius range
        /// </summary>
        PointF RadiusRange { get; }

        /// <summary>
        /// Interval in milliseconds
        /// </summary>
        int IntervalMilliseconds { get; }

        /// <summary>
        /// Whether the spray loop is running
        /// </summary>
        bool InSprayLoop { get; set; }
    }
}
