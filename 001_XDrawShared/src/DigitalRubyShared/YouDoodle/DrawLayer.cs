using System.IO;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Layer that holds raw draw pixels
    /// </summary>
    public class DrawLayer : ImageLayer
    {
        /// <summary>
        /// Determines which type of layer this is
        /// </summary>
        public override LayerType LayerType { get { return LayerType.Draw; } }

        /// <summary>
        /// Create a draw layer
        /// </summary>
        public DrawLayer()
        {
        }

        /// <summary>
        /// Create a draw layer
        /// </summary>
        /// <param name="reader">Reader to read from</param>
        public DrawLayer(BinaryReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Serialize the draw layer to a writer
        /// </summary>
        /// <param name="writer">Writer to serialize to</param>
        public override void Serialize(BinaryWriter writer)
        {
            // Adds no data of its own, so a draw layer is written exactly like an image layer.
            // Only the type tag written by Layer.Serialize tells the two apart when reading.
            base.Serialize(writer);
        }
    }
}
