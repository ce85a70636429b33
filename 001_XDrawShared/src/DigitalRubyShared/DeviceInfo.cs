namespace DigitalRubyShared
{
    /// <summary>
    /// Device info - put here instead of windows container because ios, android, windows phone and desktop share more code via pcl and linked files than not
    /// </summary>
    public static class DeviceInfo
    {
        private static int screenMaxDimensionOverridden;

        public static int PixelsPerInch { get; set; }
        public static int UnitMultiplier { get; set; }

        public static float ScreenScale { get; set; }
        public static int ScreenMinDimensionPx { get; set; }
        public static int ScreenMaxDimensionPx { get; set; }
        public static int ScreenMinDimension { get; set; }
        /// <summary>
        /// Write-only: the value is stored in a private field and cannot be read back through this
        /// property.
        /// </summary>
        public static int ScreenMaxDimension { set { screenMaxDimensionOverridden = value; } }
        public static bool HasMicrophone { get; set; }
    }
}
