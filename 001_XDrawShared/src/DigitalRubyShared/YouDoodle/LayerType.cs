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

        /// <summary>
        /// Color layer, same as color
        /// </summary>
        ColorLayer = Color,

        /// <summary>
        /// Image layer, same as image
        /// </summary>
        ImageLayer = Image,

        /// <summary>
        /// Draw layer, same as draw
        /// </summary>
        DrawLayer = Draw
    }
}
