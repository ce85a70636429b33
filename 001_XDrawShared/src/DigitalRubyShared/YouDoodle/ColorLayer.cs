using System.IO;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Layer that holds a solid color
    /// </summary>
    public class ColorLayer : Layer
    {
        private Color color;
        
        /// <summary>
        /// Create a color layer
        /// </summary>
        public ColorLayer()
        {
        }

        /// <summary>
        /// Create a color layer
        /// </summary>
        /// <param name="reader">Reader to read state</param>
        public ColorLayer(BinaryReader reader) : base(reader)
        {
            // Reads the four channels after the base layer data in R, G, B, A order. Serialize
            // must write them in this same order.
            color.Red = reader.ReadByte();
            color.Green = reader.ReadByte();
            color.Blue = reader.ReadByte();
            color.Alpha = reader.ReadByte();
        }

        /// <summary>
        /// Serialize the the writer
        /// </summary>
        /// <param name="writer">Writer to serialize to</param>
        public override void Serialize(BinaryWriter writer)
        {
            // The base data goes first because the reading constructor calls base(reader) before
            // reading the color.
            base.Serialize(writer);
            writer.Write(color.Red);
            writer.Write(color.Green);
            writer.Write(color.Blue);
            writer.Write(color.Alpha);
        }

        /// <summary>
        /// Determines which type of layer this is
        /// </summary>
        public override LayerType LayerType { get { return LayerType.Color; } }

        /// <summary>
        /// The color
        /// </summary>
        public Color Color { get { return color; } set { color = value; } }
    }
}
