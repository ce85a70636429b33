/*
 * Holds a user's color choice and stores it in a fixed binary layout: four color bytes, the index
 * as Int32, a flag, and then the file name only when the flag is set.
 */
using System.IO;

namespace DigitalRubyShared
{
    /// <summary>
    /// A color chosen by the user: the color, its TextureManager index (0 custom, 1 transparent, 2 - 13 solid, 14+ texture)
    /// and the hash of a custom picture, if any
    /// </summary>
    public struct SelectedColor
    {
        public Color Color;
        public int ColorIndex;
        public string CustomFileName;

        /// <summary>
        /// Reads in exactly the order Export writes; changing one side without the other misreads
        /// every later field.
        /// </summary>
        public SelectedColor(BinaryReader reader)
        {
            Color = new Color(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
            ColorIndex = reader.ReadInt32();
            CustomFileName = (reader.ReadBoolean() ? reader.ReadString() : null);
        }

        public void Export(BinaryWriter writer)
        {
            writer.Write(Color.Red);
            writer.Write(Color.Green);
            writer.Write(Color.Blue);
            writer.Write(Color.Alpha);
            writer.Write(ColorIndex);
            writer.Write(CustomFileName != null);
            if (CustomFileName != null)
            {
                writer.Write(CustomFileName);
            }
        }

        public static bool operator ==(SelectedColor c1, SelectedColor c2)
        {
            return c1.Color == c2.Color && c1.ColorIndex == c2.ColorIndex && c1.CustomFileName == c2.CustomFileName;
        }

        public static bool operator !=(SelectedColor c1, SelectedColor c2)
        {
            return !(c1 == c2);
        }

        public override bool Equals(object obj)
        {
            return (obj is SelectedColor && (SelectedColor)obj == this);
        }

        public override int GetHashCode()
        {
            // Agrees with ==: equal values share color and index. CustomFileName is left out, so
            // values that differ only in it get the same hash.
            return Color.GetHashCode() + ColorIndex;
        }
    }
}
