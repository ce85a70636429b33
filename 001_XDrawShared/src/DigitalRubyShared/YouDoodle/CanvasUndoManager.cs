/*
 * Keeps per-canvas undo and redo history on disk and restores canvas pixels by copying saved bytes
 * rather than redrawing. A scratch buffer mirrors the canvas as of the last recorded change. Reset
 * allocates it and must run before any change is recorded. CanvasRectChanged writes the scratch
 * buffer's old pixels for the changed rect to a numbered file, then refreshes that rect of the
 * scratch buffer from the canvas. Undo and redo read those files back, write pixels into both the
 * canvas and the scratch buffer, and move an index through a list of file numbers that Save and
 * Reset persist across sessions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Undo manager for a canvas. This is the class that does all of the undoing of a canvas.
    /// A step back in undo just copies pixels from files rather than actually drawing.
    /// A step forward in redo also just copies pixels from files. The scratch buffer holds the original file data, which
    /// is updated as new changes are made to the canvas. Only changes to a canvas are undoable.
    /// </summary>
    public class CanvasUndoManager
    {
        /// <summary>
        /// The drawing canvas
        /// </summary>
        public IDrawCanvas Canvas { get; private set; }

        /// <summary>
        /// Determines if undo is possible
        /// </summary>
        public bool CanUndo
        {
            // An index of 0 means every recorded change has already been undone, so there is
            // nothing left to step back to.
            get { return (undoStack.Count != 0 && undoIndex > 0); }
        }

        /// <summary>
        /// Determines if redo is possible
        /// </summary>
        public bool CanRedo
        {
            // When the index equals the count, the newest change is applied and there is nothing
            // ahead to redo.
            get { return (undoStack.Count != 0 && undoIndex != undoStack.Count); }
        }

        /// <summary>
        /// File numbers in history order. Entries before undoIndex are applied and can be undone;
        /// entries from undoIndex on have been undone and can be redone.
        /// </summary>
        private readonly List<int> undoStack = new List<int>();
        private int undoIndex;
        private string path;
        /// <summary>
        /// Null until Reset runs. After that it holds Width * Height * 4 bytes matching the canvas
        /// as it stood after the last recorded, undone or redone change.
        /// </summary>
        private byte[] scratchBuffer;

        private void SaveRedoFile(int fileName, ref UndoInfo info, IntPtr canvasBytes)
        {
            // Copies the rect geometry from the undo entry and reuses its file number, setting
            // IsRedo, so that redo can restore exactly the area that undo is about to overwrite.
            UndoInfo redoInfo = new UndoInfo
            {
                IsRedo = true,
                FileName = fileName,
                X = info.X, Y = info.Y,
                Width = info.Width, Height = info.Height,
                TotalWidth = info.TotalWidth, TotalHeight = info.TotalHeight,
                BytesPerPixel = info.BytesPerPixel
            };
            redoInfo.WriteToFile(path, canvasBytes);
        }

        /// <summary>
        /// Copy a rect
        /// </summary>
        /// <param name="sourceBytes">Source bytes</param>
        /// <param name="destBytes">Dest bytes</param>
        /// <param name="width">Width of rect to copy</param>
        /// <param name="height">Height of rect to copy</param>
        /// <param name="sourceX">Source X</param>
        /// <param name="sourceY">Source Y</param>
        /// <param name="sourceTotalWidth">Source total width</param>
        /// <param name="sourceTotalHeight">Source total height</param>
        /// <param name="destX">Dest X</param>
        /// <param name="destY">Dest Y</param>
        /// <param name="destTotalWidth">Dest total width</param>
        /// <param name="destTotalHeight">Dest total height</param>
        /// <param name="bytesPerPixel">Bytes per pixel</param>
        internal static void CopyRect(IntPtr sourceBytes, byte[] destBytes, int width, int height,
            int sourceX, int sourceY, int sourceTotalWidth, int sourceTotalHeight,
            int destX, int destY, int destTotalWidth, int destTotalHeight, int bytesPerPixel)
        {
            // The array is pinned so its address stays fixed while the pointer-based overload
            // copies into it. The handle is released afterwards.
            GCHandle pinHandle = GCHandle.Alloc(destBytes, GCHandleType.Pinned);
            CopyRect(sourceBytes, pinHandle.AddrOfPinnedObject(), width, height, sourceX, sourceY, sourceTotalWidth, sourceTotalHeight,
                destX, destY, destTotalWidth, destTotalHeight, bytesPerPixel);
            pinHandle.Free();
        }

        internal static unsafe void CopyRect(IntPtr sourceBytes, IntPtr destBytes, int width, int height, 
            int sourceX, int sourceY, int sourceTotalWidth, int sourceTotalHeight, 
            int destX, int destY, int destTotalWidth, int destTotalHeight, int bytesPerPixel)
        {
            // A null pointer on either side turns the copy into a no-op instead of an access
            // violation.
            if (sourceBytes == IntPtr.Zero || destBytes == IntPtr.Zero)
            {
                return;
            }

            // if no changes in x,y and all widths/heights the same, move all bytes.
            if (sourceX == 0 && sourceY == 0 && destX == 0 && destY == 0 &&
                width == sourceTotalWidth && width == destTotalWidth &&
                height == sourceTotalHeight && height == destTotalHeight)
            {
                Logger.WriteLine("CopyRect fast path");
                MemoryUtility.CopyMemory(destBytes, sourceBytes, (uint)(width * height * bytesPerPixel));
                return;
            }

            // The pointers are int-sized, so the row and column offsets below are counted in
            // 4-byte pixels, while bytesPerPixel only sets how many bytes each row copy moves.
            int* srcPtr = (int*)sourceBytes.ToPointer();
            int* destPtr = (int*)destBytes.ToPointer();
            int sourceYMax = sourceY + height;
            int destYOffset = destY;
            uint bytesToCopy = (uint)(width * bytesPerPixel);

            for (int y = sourceY; y < sourceYMax; y++)
            {
                // Example: with sourceTotalWidth 100, sourceX 10 and y 5, the offset is 510 ints,
                // or byte 2040. Each row then copies width * bytesPerPixel bytes into the same x
                // column of the next destination row.
                int* srcOffset = srcPtr + (sourceTotalWidth * y) + sourceX;
                MemoryUtility.CopyMemory(new IntPtr(destPtr + (destTotalWidth * destYOffset++) + destX), new IntPtr(srcOffset), bytesToCopy);
            }
        }

        private void ReplaceAllCanvasBytes(UndoInfo undoInfo)
        {
            Logger.WriteLine("ReplaceCanvasBytes fast path");
            // The canvas stays locked from here until UnlockBytes at the end, while its memory is
            // written.
            IntPtr currentCanvasBytes = Canvas.LockBytes();
            uint bytesToCopy = (uint)(undoInfo.TotalWidth * undoInfo.TotalHeight * undoInfo.BytesPerPixel);
            GCHandle pinHandle = GCHandle.Alloc(undoInfo.Bytes, GCHandleType.Pinned);
            MemoryUtility.CopyMemory(currentCanvasBytes, pinHandle.AddrOfPinnedObject(), bytesToCopy);
            GCHandle destHandle = GCHandle.Alloc(scratchBuffer, GCHandleType.Pinned);
            // The scratch buffer receives the same bytes, so the next recorded change starts from
            // the restored image.
            MemoryUtility.CopyMemory(destHandle.AddrOfPinnedObject(), pinHandle.AddrOfPinnedObject(), bytesToCopy);
            destHandle.Free();
            pinHandle.Free();
            Canvas.UnlockBytes();
        }

        /// <summary>
        /// The saved bytes are packed rect rows of Width pixels each. They are spread into the
        /// canvas and the scratch buffer at a row stride of TotalWidth.
        /// </summary>
        private unsafe void ReplaceCanvasBytesRect(UndoInfo undoInfo)
        {
            IntPtr currentCanvasBytes = Canvas.LockBytes();
            int* destIntPtr = (int*)currentCanvasBytes.ToPointer();
            int destTotalWidth = undoInfo.TotalWidth;
            uint bytesToCopy = (uint)(undoInfo.Width * undoInfo.BytesPerPixel);
            GCHandle pinHandle = GCHandle.Alloc(undoInfo.Bytes, GCHandleType.Pinned);
            GCHandle scratchHandle = GCHandle.Alloc(scratchBuffer, GCHandleType.Pinned);
            int* srcIntPtr = (int*)pinHandle.AddrOfPinnedObject().ToPointer();
            int* destScratchIntPtr = (int*)scratchHandle.AddrOfPinnedObject().ToPointer();

            for (int y = undoInfo.Y, ymax = undoInfo.Y + undoInfo.Height; y < ymax; y++)
            {
                // Example: X 10, Y 5, TotalWidth 100 puts the first row at pixel 510 in both the
                // canvas and the scratch buffer.
                int destComputed = (destTotalWidth * y) + undoInfo.X;
                int* destOffset = destIntPtr + destComputed;
                int* destScratchOffset = destScratchIntPtr + destComputed;
                MemoryUtility.CopyMemory(new IntPtr(destOffset), new IntPtr(srcIntPtr), bytesToCopy);
                MemoryUtility.CopyMemory(new IntPtr(destScratchOffset), new IntPtr(srcIntPtr), bytesToCopy);
                // The source advances by one packed row of Width pixels, while the destination
                // jumps by the full canvas width.
                srcIntPtr += undoInfo.Width;
            }

            scratchHandle.Free();
            pinHandle.Free();
            Canvas.UnlockBytes();
        }

        private void ReplaceCanvasBytes(UndoInfo undoInfo)
        {
            Stopwatch timer = Stopwatch.StartNew();
            // A rect that covers the whole canvas takes the single block copy. Any smaller rect is
            // copied row by row.
            if (undoInfo.Width == undoInfo.TotalWidth && undoInfo.Height == undoInfo.TotalHeight)
            {
                ReplaceAllCanvasBytes(undoInfo);
            }
            else
            {
                ReplaceCanvasBytesRect(undoInfo);
            }
            // Only the restored area is redrawn.
            Canvas.Invalidate(undoInfo.X, undoInfo.Y, undoInfo.Width, undoInfo.Height);
            timer.Stop();
        }

        private void ReadStackFile()
        {
            try
            {
                string undoStackFile = FileUtility.Combine(path, "undostack.dat");
                if (FileUtility.FileExists(undoStackFile))
                {
                    using (Stream inputStream = FileUtility.OpenFile(undoStackFile))
                    {
                        BinaryReader reader = new BinaryReader(inputStream, FileUtility.UTF8EncodingNoBOM);
                        // The layout is a count, then undoIndex, then count file numbers, matching
                        // what WriteStackFile writes.
                        int count = reader.ReadInt32();
                        undoIndex = reader.ReadInt32();
                        while (count-- != 0)
                        {
                            undoStack.Add(reader.ReadInt32());
                        }
                    }
                    // The stack file is deleted once it has been loaded, so a later Reset does not
                    // load the same history twice.
                    FileUtility.DeleteFile(undoStackFile);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Failed to read stack file: {0}", ex);
                // A partial or corrupt read drops all history instead of leaving a stack that does
                // not match the files.
                undoStack.Clear();
                undoIndex = 0;
            }
        }

        private void WriteStackFile()
        {
            try
            {
                using (Stream outputStream = FileUtility.CreateFile(FileUtility.Combine(path, "undostack.dat")))
                {
                    BinaryWriter writer = new BinaryWriter(outputStream, FileUtility.UTF8EncodingNoBOM);
                    writer.Write(undoStack.Count);
                    writer.Write(undoIndex);
                    foreach (int i in undoStack)
                    {
                        writer.Write(i);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure is only logged. The history stays in memory but will not be restored on
                // the next load.
                Logger.WriteLine("Failed to save stack file: {0}", ex);
            }
        }

        /// <summary>
        /// Create an undo manager
        /// </summary>
        /// <param name="undoPath">The path to store undo files</param>
        /// <param name="canvas">The drawing canvas, each has one undo manager</param>
        public CanvasUndoManager(string undoPath, IDrawCanvas canvas)
        {
            Canvas = canvas;
            // Each canvas gets its own subfolder named by its UniqueId, so undo files from
            // different canvases never mix.
            path = FileUtility.Combine(undoPath, canvas.UniqueId);
            FileUtility.CreateFolder(path);
        }

        /// <summary>
        /// Notify the undo manager that a rect has changed on the canvas
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="w">Width</param>
        /// <param name="h">Height</param>
        public void CanvasRectChanged(float x, float y, float w, float h)
        {
            UndoInfo undoInfo = new UndoInfo
            {
                IsRedo = false,
                TotalWidth = Canvas.Width, TotalHeight = Canvas.Height,
                X = (int)x, Y = (int)y,
                Width = (int)w, Height = (int)h,
                BytesPerPixel = 4
            };
            // The rect is clipped to the canvas first. A rect that ends up empty or off-canvas is
            // ignored.
            undoInfo.ClipRect();
            if (undoInfo.Width < 1 || undoInfo.Height < 1)
            {
                return;
            }
            // Recording a new change discards every redoable entry. Example: stack [0,1,2] with
            // undoIndex 1 becomes [0], and the new entry gets number 1.
            undoStack.RemoveRange(undoIndex, undoStack.Count - undoIndex);
            int fileName;
            // The history holds at most 50 entries. Below that limit, the new file number is one
            // past the last entry's number.
            if (undoStack.Count < 50)
            {
                fileName = (undoStack.Count == 0 ? 0 : (undoStack[undoStack.Count - 1] + 1));
                undoStack.Add(fileName);
            }
            else
            {
                // shift undos...
                fileName = undoStack[0];
                // At the limit, the oldest entry is dropped and its number is reused for the
                // newest entry. Example: [0..49] becomes [1..49,0], and file 0 is overwritten.
                undoStack.RemoveAt(0);
                undoStack.Add(fileName);
            }
            undoIndex = undoStack.Count;
            undoInfo.FileName = fileName;
            // scratchBuffer still holds the pixels from before this change, so the undo file
            // captures the old content of the rect.
            undoInfo.WriteToFile(path, scratchBuffer);
            // Only after saving the old pixels is the changed rect copied from the canvas into the
            // scratch buffer, bringing it up to date.
            CopyRect(Canvas.LockBytes(), scratchBuffer, undoInfo.Width, undoInfo.Height,
                undoInfo.X, undoInfo.Y, undoInfo.TotalWidth, undoInfo.TotalHeight,
                undoInfo.X, undoInfo.Y, undoInfo.TotalWidth, undoInfo.TotalHeight, undoInfo.BytesPerPixel);
            Canvas.UnlockBytes();
        }

        /// <summary>
        /// Save state
        /// </summary>
        public void Save()
        {
            WriteStackFile();
        }

        /// <summary>
        /// Reset state, zero out old undo states
        /// </summary>
        public void Reset(bool forceUndoStateReset)
        {
            if (forceUndoStateReset)
            {
                // Deleting the folder also removes any stack file, so the ReadStackFile call below
                // finds nothing and the history starts empty.
                FileUtility.DeleteFolder(path);
            }
            FileUtility.CreateFolder(path);
            undoStack.Clear();
            undoIndex = 0;
            IntPtr currentBytes = Canvas.LockBytes();
            // Four bytes per pixel, matching the BytesPerPixel value used when recording changes.
            scratchBuffer = new byte[Canvas.Width * Canvas.Height * 4];
            GCHandle destHandle = GCHandle.Alloc(scratchBuffer, GCHandleType.Pinned);
            MemoryUtility.CopyMemory(destHandle.AddrOfPinnedObject(), currentBytes, (uint)scratchBuffer.Length);
            destHandle.Free();
            Canvas.UnlockBytes();
            // Runs after the stack has been cleared, so a persisted history replaces the cleared
            // state rather than appending to stale entries.
            ReadStackFile();
        }

        /// <summary>
        /// Shared by every canvas. Undo and redo wait for it to empty before reading files.
        /// </summary>
        internal static readonly SerialTaskQueue undoQueue = new SerialTaskQueue();

        /// <summary>
        /// Wait for the undo queue to empty
        /// </summary>
        internal static void WaitForQueue()
        {
            undoQueue.WaitForEmpty();
        }

        /// <summary>
        /// Perform undo on the canvas, if possible
        /// </summary>
        public bool PerformUndo()
        {
            if (!CanUndo)
            {
                return false;
            }
            try
            {
                // Any queued work is drained before the undo files are read.
                WaitForQueue();
                UndoInfo undoInfo = new UndoInfo();
                // The entry just before undoIndex is the most recent applied change.
                if (!undoInfo.ReadFromFile(path, undoStack[undoIndex - 1]))
                {
                    return false;
                }
                IntPtr canvasBytes = Canvas.LockBytes();
                // Before the pixels are overwritten, the current canvas content is saved as a redo
                // file under the same number. Then the index moves back by one.
                SaveRedoFile(undoStack[--undoIndex], ref undoInfo, canvasBytes);
                Canvas.UnlockBytes();
                ReplaceCanvasBytes(undoInfo);
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Failed to undo: {0}", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Perform redo on the canvas, if possible
        /// </summary>
        public bool PerformRedo()
        {
            if (!CanRedo)
            {
                return false;
            }
            try
            {
                WaitForQueue();
                UndoInfo undoInfo = new UndoInfo();
                undoInfo.IsRedo = true;
                // The entry at undoIndex is the most recently undone change. Its redo file,
                // written during undo, holds the pixels to put back.
                if (!undoInfo.ReadFromFile(path, undoStack[undoIndex]))
                {
                    return false;
                }
                ReplaceCanvasBytes(undoInfo);
                // The index only advances after the pixels have been restored. The entry's undo
                // file is kept, so the change can be undone again.
                undoIndex++;
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Failed to redo: {0}", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delete this undo manager
        /// </summary>
        public void Delete()
        {
            // Removes this canvas's whole undo folder, including the stack file and every undo and
            // redo file.
            FileUtility.DeleteFolder(path);
        }
    }
}
