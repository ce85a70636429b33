using System;
using System.IO;
using System.Runtime.InteropServices;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Layer that holds raw pixels
    /// </summary>
    public class ImageLayer : Layer
    {
        /// <summary>
        /// Determines which type of layer this is
        /// </summary>
        public override LayerType LayerType { get { return LayerType.Image; } }

        /// <summary>
        /// The bytes for the image
        /// </summary>
        public IntPtr ImageData
        {
            get { return imageData; }
            set
            {
                // Runs the old buffer's free callback and then clears it, so a callback only ever
                // frees the buffer it came with. A caller that supplies its own buffer must set
                // ImageDataFree after this setter, since the setter clears it.
                ImageDataFree?.Invoke();
                ImageDataFree = null;
                imageData = value;
            }
        }

        /// <summary>
        /// Free bytes callback for the image
        /// </summary>
        public Action ImageDataFree { get; set; }

        /// <summary>
        /// Length of the image data in bytes
        /// </summary>
        public int ImageDataLength { get; set; }

        private IntPtr imageData;

        private void WriteImageData(BinaryWriter writer)
        {
            // Sized to LZ4's worst case for this input length, so the encoder has room even when
            // the pixels don't compress.
            byte[] destarray = new byte[LZ4.LZ4Codec.MaximumOutputLength(ImageDataLength)];
            // Pinned so the GC cannot move the array while its raw address is in use.
            GCHandle gch = GCHandle.Alloc(destarray, GCHandleType.Pinned);
            int encodeLength;
            unsafe
            {
                byte* src = (byte*)ImageData.ToPointer();
                byte* dest = (byte*)gch.AddrOfPinnedObject().ToPointer();
                encodeLength = LZ4.LZ4Codec.Encode64(src, dest, ImageDataLength, destarray.Length);
            }
            gch.Free();
            // Written as: uncompressed length, compressed length, then the compressed bytes. The
            // reader constructor reads them back in the same order.
            writer.Write(ImageDataLength);
            writer.Write(encodeLength);
            writer.Write(destarray, 0, encodeLength);
        }

        /// <summary>
        /// Create an image layer
        /// </summary>
        public ImageLayer()
        {
        }

        /// <summary>
        /// Create an image layer from a reader
        /// </summary>
        /// <param name="reader">Reader to read from</param>
        public unsafe ImageLayer(BinaryReader reader) : base(reader)
        {
            ImageDataLength = reader.ReadInt32();
            int encodeLength = reader.ReadInt32();
            if (ImageDataLength < 0 || encodeLength < 0)
            {
                throw new InvalidDataException("Invalid image data length");
            }
            // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so a
            // short read is turned into an exception here.
            byte[] bytes = reader.ReadBytes(encodeLength);
            if (bytes.Length != encodeLength)
            {
                throw new EndOfStreamException();
            }
            imageData = Marshal.AllocHGlobal(ImageDataLength);
            // Frees the unmanaged buffer at most once. The zero check makes later calls harmless.
            ImageDataFree = () =>
            {
                if (imageData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(imageData);
                    imageData = IntPtr.Zero;
                }
            };
            GCHandle gch = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                // The decoded size must equal the stored uncompressed length exactly, or the layer
                // is rejected.
                int decodedLength = LZ4.LZ4Codec.Decode64((byte*)gch.AddrOfPinnedObject().ToPointer(), encodeLength, (byte*)ImageData.ToPointer(), ImageDataLength, false);
                if (decodedLength != ImageDataLength)
                {
                    throw new InvalidDataException("Image data length does not match decoded length");
                }
            }
            catch
            {
                // Going through the setter runs ImageDataFree, so the buffer is released before
                // the exception propagates.
                ImageData = IntPtr.Zero;
                throw;
            }
            finally
            {
                gch.Free();
            }
        }

        /// <summary>
        /// Free the image data
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Goes through the setter, so this frees the buffer once and leaves the pointer zero.
            ImageData = IntPtr.Zero;
        }

        /// <summary>
        /// Serialize the image to a writer
        /// </summary>
        /// <param name="writer">Writer to write the state to</param>
        public override void Serialize(BinaryWriter writer)
        {
            base.Serialize(writer);
            WriteImageData(writer);
        }
    }
}
