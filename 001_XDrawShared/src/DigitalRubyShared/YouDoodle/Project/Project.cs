using System;
using System.Collections.Generic;
using System.IO;

namespace DigitalRubyShared.YouDoodle.Project
{
    /// <summary>
    /// A project file: a header (version, flags, creation date, width, height, layer count) followed by the layers
    /// </summary>
    public class Project
    {
        private const int version = 1;

        public DateTime CreationDate { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// Save the project and its layers, each layer is disposed once written
        /// </summary>
        public void SaveToFile(string path, int layerCount, IEnumerable<Layer> layers)
        {
            // The header is written in the same order LoadFromFile reads it, so any field added or
            // moved here has to move there too, together with the version.
            using (Stream stream = FileUtility.CreateFile(path))
            {
                BinaryWriter writer = new BinaryWriter(stream, FileUtility.UTF8EncodingNoBOM);
                writer.Write(version);
                writer.Write((long)ProjectFlags.DateCreated);
                writer.Write(CreationDate.Ticks);
                writer.Write(Width);
                writer.Write(Height);
                // LoadFromFile reads exactly this many layers, so it has to match the number of
                // items in layers, or the reader runs off the end or leaves data unread.
                writer.Write(layerCount);
                foreach (Layer layer in layers)
                {
                    // Each layer is disposed as soon as it is written, so the layers sequence
                    // cannot be used again after saving.
                    layer.Serialize(writer);
                    layer.Dispose();
                }
            }
        }

        /// <summary>
        /// Load the project: the properties are set as enumeration starts, each layer is disposed when the next is asked for
        /// </summary>
        public IEnumerable<Layer> LoadFromFile(string path)
        {
            // As an iterator, nothing here runs, not even the file open, until the caller starts
            // enumerating. The file stays open until enumeration ends or the enumerator is
            // disposed.
            using (Stream stream = FileUtility.OpenFile(path, FileAccess.ReadOnly))
            {
                BinaryReader reader = new BinaryReader(stream, FileUtility.UTF8EncodingNoBOM);
                if (reader.ReadInt32() != version)
                {
                    throw new InvalidDataException("Unknown project version");
                }
                ProjectFlags flags = (ProjectFlags)reader.ReadInt64();
                // A file without the DateCreated flag has no ticks field, so the flag decides
                // whether eight bytes are read before the width.
                CreationDate = ((flags & ProjectFlags.DateCreated) == ProjectFlags.DateCreated ? new DateTime(reader.ReadInt64()) : DateTime.Now);
                Width = reader.ReadInt32();
                Height = reader.ReadInt32();
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    Layer layer = Layer.Deserialize(reader);
                    try
                    {
                        // The finally runs when the caller moves to the next layer or stops early,
                        // so a yielded layer must not be kept past that step.
                        yield return layer;
                    }
                    finally
                    {
                        layer.Dispose();
                    }
                }
            }
        }
    }
}
