namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Layer types
    /// </summary>
    public enum LayerType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Color layer
        /// </summary>
        Color,

        /// <summary>
        /// Text layer
        /// </summary>
        Text,

        /// <summary>
        /// Image layer
        /// </summary>
        Image,

        /// <summary>
        /// Draw layer
        /// </summary>
        Draw,

        ColorLayer = Color,
        ImageLayer = Image,
        DrawLayer = Draw
    }
}
