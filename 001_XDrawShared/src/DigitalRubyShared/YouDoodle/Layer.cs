using System.IO;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// A layer can be a color, draw or image
    /// </summary>
    public abstract class Layer : System.IDisposable
    {
        /// <summary>
        /// Determines which type of layer this is
        /// </summary>
        public abstract LayerType LayerType { get; }

        /// <summary>
        /// Layer flags
        /// </summary>
        public LayerFlags Flags { get; set; }

        /// <summary>
        /// The unique id of the layer
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// X of the layer in world space (top left)
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// Y of the layer in world space (top left)
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// Width of the layer
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height of the layer
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// X rotation of the layer
        /// </summary>
        public float RotationX { get; set; }

        /// <summary>
        /// Y rotation of the layer
        /// </summary>
        public float RotationY { get; set; }

        /// <summary>
        /// Z rotation of the layer
        /// </summary>
        public float RotationZ { get; set; }

        /// <summary>
        /// X scale of the layer
        /// </summary>
        public float ScaleX { get; set; }

        /// <summary>
        /// Y scale of the layer
        /// </summary>
        public float ScaleY { get; set; }

        /// <summary>
        /// Create a layer
        /// </summary>
        public Layer()
        {
        }

        /// <summary>
        /// Create a layer from a reader
        /// </summary>
        /// <param name="reader">Reader to read state from</param>
        public Layer(BinaryReader reader)
        {
            // Fields are read in the same order Serialize writes them, except the leading type
            // tag, which Deserialize has already read to choose the subclass. Flags are read as
            // Int64 to match the long that is written.
            Flags = (LayerFlags)reader.ReadInt64();
            UniqueId = reader.ReadString();
            X = reader.ReadInt32();
            Y = reader.ReadInt32();
            Width = reader.ReadInt32();
            Height = reader.ReadInt32();
            RotationX = reader.ReadSingle();
            RotationY = reader.ReadSingle();
            RotationZ = reader.ReadSingle();
            ScaleX = reader.ReadSingle();
            ScaleY = reader.ReadSingle();
        }

        /// <summary>
        /// Free object data
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Serialize the layer to a writer
        /// </summary>
        /// <param name="writer">Writer to serialize to</param>
        public virtual void Serialize(BinaryWriter writer)
        {
            // The type tag is written first because Deserialize reads it before anything else.
            // Subclasses write their own data after the base fields.
            writer.Write((int)LayerType);
            writer.Write((long)Flags);
            // BinaryWriter.Write(string) throws on null, so UniqueId must be set before
            // serializing.
            writer.Write(UniqueId);
            writer.Write(X);
            writer.Write(Y);
            writer.Write(Width);
            writer.Write(Height);
            writer.Write(RotationX);
            writer.Write(RotationY);
            writer.Write(RotationZ);
            writer.Write(ScaleX);
            writer.Write(ScaleY);
        }

        /// <summary>
        /// Deserialize a layer from a reader. The layer type is read first
        /// and determines which kind of layer is created.
        /// </summary>
        /// <returns>Layer or null if error</returns>
        public static Layer Deserialize(BinaryReader reader)
        {
            // An unknown tag returns null rather than throwing. In that case only the tag has been
            // read, and the rest of that layer is left in the stream.
            LayerType type = (LayerType)reader.ReadInt32();

            switch (type)
            {
                case LayerType.Color:
                    return new ColorLayer(reader);
                case LayerType.Draw:
                    return new DrawLayer(reader);
                case LayerType.Image:
                    return new ImageLayer(reader);
                case LayerType.Text:
                    return new TextLayer(reader);
                default:
                    return null;
            }
        }
    }
}
