/*
 * Stores one rectangular pixel change for undo or redo and saves it as an LZ4-compressed file.
 * WriteToFile copies the changed rectangle out of the full image buffer on the calling thread,
 * then queues Flush on CanvasUndoManager.undoQueue to compress it and write the header and data
 * later. ReadFromFile waits for that queue, reads the header fields in the same order and
 * decompresses the pixels into Bytes. File errors are logged rather than thrown, and ReadFromFile
 * reports them by returning false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

using LZ4;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Defines change information for an image
    /// </summary>
    public class UndoInfo
    {
        /// <summary>
        /// Is this an undo or a redo?
        /// </summary>
        public bool IsRedo;

        /// <summary>
        /// File name
        /// </summary>
        public int FileName;

        /// <summary>
        /// Number of bytes per pixel, should always be 4
        /// </summary>
        public int BytesPerPixel;

        /// <summary>
        /// Total width of the undo buffer
        /// </summary>
        public int TotalWidth;

        /// <summary>
        /// Total height of the undo buffer
        /// </summary>
        public int TotalHeight;

        /// <summary>
        /// X in the undo buffer
        /// </summary>
        public int X;

        /// <summary>
        /// Y in the undo buffer
        /// </summary>
        public int Y;

        /// <summary>
        /// Width of change
        /// </summary>
        public int Width;

        /// <summary>
        /// Height of change
        /// </summary>
        public int Height;

        /// <summary>
        /// Bytes (Width * Height * BytesPerPixel)
        /// </summary>
        public byte[] Bytes;

        // reserved for possible future use
        private static readonly byte[] reservedBytes = new byte[128];

        /// <summary>
        /// The name is a prefix plus the integer index; e.g. IsRedo false and FileName 3 give
        /// undo_3.ydu under basePath.
        /// </summary>
        private string GetPath(string basePath)
        {
            return FileUtility.Combine(basePath, (IsRedo ? "redo_" : "undo_") + FileName.ToString("G") + ".ydu");
        }

        /// <summary>
        /// Runs from the undo queue; only the first byteCount bytes of changeBuffer are compressed,
        /// because that buffer is allocated at the codec's larger worst-case size.
        /// </summary>
        private unsafe void Flush(string basePath, byte[] changeBuffer, int byteCount)
        {
            Stopwatch timer = Stopwatch.StartNew();
            string tempFile = GetPath(basePath);
            int outputMax = LZ4.LZ4Codec.MaximumOutputLength(byteCount);

            int compressed;
            byte[] compBytes = new byte[outputMax];
            // Both arrays are pinned so the raw pointers given to the encoder stay valid while it
            // runs, and compBytes is sized to the codec's worst case so the output always fits.
            GCHandle pinRead = GCHandle.Alloc(changeBuffer, GCHandleType.Pinned);
            GCHandle pinWrite = GCHandle.Alloc(compBytes, GCHandleType.Pinned);
            compressed = LZ4.LZ4Codec.Encode64((byte*)pinRead.AddrOfPinnedObject().ToPointer(), (byte*)pinWrite.AddrOfPinnedObject().ToPointer(), byteCount, outputMax);
            pinWrite.Free();
            pinRead.Free();

            try
            {
                using (Stream fs = FileUtility.CreateFile(tempFile))
                {
                    // The write order is the file format and must match ReadFromFile exactly:
                    // header fields, 128 reserved bytes, uncompressed length, compressed length,
                    // then the compressed data.
                    BinaryWriter w = new BinaryWriter(fs, FileUtility.UTF8EncodingNoBOM);
                    w.Write(IsRedo);
                    w.Write(FileName);
                    w.Write(BytesPerPixel);
                    w.Write(TotalWidth);
                    w.Write(TotalHeight);
                    w.Write(X);
                    w.Write(Y);
                    w.Write(Width);
                    w.Write(Height);
                    w.Write(reservedBytes);
                    w.Write(byteCount);
                    w.Write(compressed);
                    w.Write(compBytes, 0, compressed);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Failed to flush undo info: {0}", ex);
            }

            timer.Stop();

            Logger.WriteLine("{0} bytes compressed to {1} bytes, time+flush: {2}", byteCount, compressed, timer.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// Clip the rect so it does not go out of bounds
        /// </summary>
        public void ClipRect()
        {
            // Clamps the change rect to the buffer; e.g. X = -10, Width = 50, TotalWidth = 100
            // gives X = 0, Width = 40, and X = 90, Width = 20 gives Width = 10.
            int newX = Math.Max(X, 0);
            int right = Math.Min(X + Width, TotalWidth);
            int newY = Math.Max(Y, 0);
            int bottom = Math.Min(Y + Height, TotalHeight);
            X = newX;
            Y = newY;
            Width = right - newX;
            Height = bottom - newY;
        }

        public void WriteToFile(string basePath, byte[] bytes)
        {
            // The array is pinned only for the call, which is enough because the pointer overload
            // copies the pixels before it returns.
            GCHandle pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            WriteToFile(basePath, pin.AddrOfPinnedObject());
            pin.Free();
        }

        public void WriteToFile(string basePath, IntPtr bytesPtr)
        {
            Stopwatch timer = Stopwatch.StartNew();
            // BytesPerPixel, the rect and the total size must all be set before this call, since
            // they set both the size and the region of the copy.
            int byteCount = Width * Height * BytesPerPixel;

            try
            {
                // allocate output buffer
                int outputMax = LZ4.LZ4Codec.MaximumOutputLength(byteCount);
                // Sized to the codec's maximum output length, which is at least byteCount, so the
                // copied rectangle fits.
                byte[] changeBuffer = new byte[outputMax];

                // copy to the managed byte array to prep for a deferred write
                GCHandle pin = GCHandle.Alloc(changeBuffer, GCHandleType.Pinned);
                // The Width by Height region at X, Y of the TotalWidth by TotalHeight source is
                // copied into changeBuffer now, on the calling thread, so the source can change
                // after this returns without affecting the queued write.
                CanvasUndoManager.CopyRect(bytesPtr, pin.AddrOfPinnedObject(), Width, Height, X, Y, TotalWidth, TotalHeight, 0, 0, Width, Height, BytesPerPixel);
                pin.Free();

                // put it on a queue to write to disk later as an CPU / IO efficient operation
                CanvasUndoManager.undoQueue.AddAction(() =>
                {
                    // The disk write is deferred; the closure keeps changeBuffer alive until the
                    // queued Flush compresses and writes it.
                    Flush(basePath, changeBuffer, byteCount);
                });
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Failed to write undo info to file: {0}", ex);
            }

            timer.Stop();

            Logger.WriteLine("WriteToFile main thread time: {0} bytes, {1} ms", byteCount, timer.Elapsed.TotalMilliseconds);
        }

        public unsafe bool ReadFromFile(string basePath, int index)
        {
            // Waits on the undo queue first because WriteToFile only queues the disk write, so a
            // recent file may not exist until the queue has run.
            CanvasUndoManager.WaitForQueue();
            // The index picks the file, but IsRedo must already be set by the caller, because it
            // chooses the undo_ or redo_ prefix before the header is read.
            FileName = index;
            string tempFile = GetPath(basePath);
            if (!FileUtility.FileExists(tempFile))
            {
                return false;
            }

            Stopwatch timer = Stopwatch.StartNew();
            int uncompressed = 0;

            try
            {
                using (Stream fs = FileUtility.OpenFile(tempFile))
                {
                    BinaryReader r = new BinaryReader(fs, FileUtility.UTF8EncodingNoBOM);
                    IsRedo = r.ReadBoolean();
                    FileName = r.ReadInt32();
                    BytesPerPixel = r.ReadInt32();
                    TotalWidth = r.ReadInt32();
                    TotalHeight = r.ReadInt32();
                    X = r.ReadInt32();
                    Y = r.ReadInt32();
                    Width = r.ReadInt32();
                    Height = r.ReadInt32();
                    // Skips the reserved block written by Flush so the two length fields that
                    // follow line up.
                    r.ReadBytes(128); // reserved
                    int uncompressedLength = r.ReadInt32();
                    int compressed = r.ReadInt32();
                    byte[] readBytes = r.ReadBytes(compressed);

                    Bytes = new byte[uncompressedLength];
                    GCHandle pinRead = GCHandle.Alloc(readBytes, GCHandleType.Pinned);
                    GCHandle pinWrite = GCHandle.Alloc(Bytes, GCHandleType.Pinned);
                    // Decompresses into a buffer of the stored uncompressed length; the final true
                    // tells the codec that this output size is exact.
                    uncompressed = LZ4.LZ4Codec.Decode64((byte*)pinRead.AddrOfPinnedObject().ToPointer(), readBytes.Length, (byte*)pinWrite.AddrOfPinnedObject().ToPointer(), Bytes.Length, true);
                    pinWrite.Free();
                    pinRead.Free();
                }
            }
            catch (Exception ex)
            {
                // A failed read or decode returns false, and any header fields already read keep
                // their new values.
                Logger.WriteLine("Failed to read undo info file: {0}", ex);
                return false;
            }
            timer.Stop();

            Logger.WriteLine("ReadFromFile main thread time: {0} bytes, {1} ms", uncompressed, timer.Elapsed.TotalMilliseconds);

            return true;
        }
    }
}
