namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// A color picker color
    /// </summary>
    public class ColorPickerColor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="color">Selected color</param>
        public ColorPickerColor(SelectedColor color)
        {
            Red = color.Color.Red;
            Green = color.Color.Green;
            Blue = color.Color.Blue;
            Alpha = color.Color.Alpha;
            Hash = color.CustomFileName;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>ToString</returns>
        public override string ToString()
        {
            return string.Format("[Color: ARGB={0}, {1}, {2}, {3}, Hash = {4}", Red, Green, Blue, Alpha, Hash);
        }

        /// <summary>
        /// Equality
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>True if equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // Equal only when all four channels and Hash match. Hash is compared by value, and two
            // null Hashes count as equal.
            if (obj == null || !(obj is ColorPickerColor))
            {
                return false;
            }
            ColorPickerColor other = (ColorPickerColor)obj;
            return Red == other.Red && Green == other.Green && Blue == other.Blue && Alpha == other.Alpha && Hash == other.Hash;
        }

        /// <summary>
        /// Hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Packs the channels into one int, e.g. red 1 and green 2 give 0x0201, then adds
            // Hash's code. A null Hash hashes like an empty one. The properties are settable, so a
            // color changed while in a hashed set can no longer be found.
            return (Red | (Green << 8) | (Blue << 16) | (Alpha << 24)) + (Hash ?? string.Empty).GetHashCode();
        }

        /// <summary>
        /// Red, 0 - 255
        /// </summary>
        public byte Red { get; set; }

        /// <summary>
        /// Green, 0 - 255
        /// </summary>
        public byte Green { get; set; }

        /// <summary>
        /// Blue, 0 - 255
        /// </summary>
        public byte Blue { get; set; }

        /// <summary>
        /// Alpha, 0 - 255
        /// </summary>
        public byte Alpha { get; set; }

        /// <summary>
        /// If the color has a custom picture, pass the name here, otherwise null
        /// </summary>
        public string Hash { get; set; }
    }
}
