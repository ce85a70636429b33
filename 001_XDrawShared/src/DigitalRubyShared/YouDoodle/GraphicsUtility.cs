/*
 * Provides pluggable factories for platform canvases and alpha masks, plus helpers that work on
 * raw pixel memory. Platform code registers delegates with RegisterIDrawCanvas and
 * RegisterAlphaMask, and CreateDrawCanvas and CreateAlphaMask forward to them. IsFull scans a
 * locked mask byte by byte. CopyToCanvas either copies 4-byte-per-pixel rows directly between
 * locked canvases, split across tasks for tall regions, or falls back to a scaled draw when the
 * clipped rectangles differ in size. On a normal return, each LockBytes call is matched by an
 * UnlockBytes call.
 */
using DigitalRubyShared;
using System;
using System.Threading.Tasks;

namespace DigitalRubyShared.YouDoodle
{
    public static class GraphicsUtility
    {
        public delegate IDrawCanvas CreateDrawCanvasDelegate(int width, int height);
        public delegate IAlphaMask CreateAlphaMaskDelegate(int width, int height);

        /// <summary>
        /// Row sizes shared by all copy tasks: bytesPerRow is the number of bytes copied per row,
        /// and the two full values are the row strides of the source and destination canvases at 4
        /// bytes per pixel.
        /// </summary>
        private sealed class BlendSizes
        {
            public int fullBytesPerRowSource;
            public uint bytesPerRow;
            public int fullBytesPerRowDest;
        }

        /// <summary>
        /// Per-task cursor: each task gets its own instance, so advancing its pointers does not
        /// move another task's rows.
        /// </summary>
        private sealed class RowCopyState
        {
            public IntPtr srcPtrCopy;
            public int height;
            public IntPtr dstPtrCopy;
            public BlendSizes bs;
        }

        private static CreateDrawCanvasDelegate createDrawCanvas;
        private static CreateAlphaMaskDelegate createAlphaMask;

        public static void RegisterIDrawCanvas(CreateDrawCanvasDelegate createDrawCanvas)
        {
            GraphicsUtility.createDrawCanvas = createDrawCanvas;
        }

        public static void RegisterAlphaMask(CreateAlphaMaskDelegate createAlphaMask)
        {
            GraphicsUtility.createAlphaMask = createAlphaMask;
        }

        public static IDrawCanvas CreateDrawCanvas(int width, int height)
        {
            // Returns null when no factory has been registered.
            return createDrawCanvas?.Invoke(width, height);
        }

        public static IAlphaMask CreateAlphaMask(int width, int height)
        {
            return createAlphaMask?.Invoke(width, height);
        }

        /// <summary>
        /// Determine if an alpha is full of a given value
        /// </summary>
        /// <param name="mask"></param>
        /// <param name="value">Value</param>
        /// <returns>True if full, false if not</returns>
        public unsafe static bool IsFull(this IAlphaMask mask, byte value)
        {
            // The mask is read as one byte per pixel, so Width * Height bytes are checked; the
            // first byte that does not match unlocks the mask and returns false.
            IntPtr bytes = mask.LockBytes();
            byte* ptr = (byte*)bytes.ToPointer();
            byte* end = ptr + (mask.Width * mask.Height);
            while (ptr != end)
            {
                if (*(ptr++) != value)
                {
                    mask.UnlockBytes();
                    return false;
                }
            }
            mask.UnlockBytes();
            return true;
        }

        /// <summary>
        /// Copy the source canvas/rect to the dest canvas/rect
        /// </summary>
        /// <param name="sourceCanvas">Canvas to copy</param>
        /// <param name="sourceRect">Rect to copy</param>
        /// <param name="destCanvas">Dest canvas</param>
        /// <param name="destRect">Dest rect</param>
        public static void CopyToCanvas(this IDrawCanvas sourceCanvas, RectangleF sourceRect, IDrawCanvas destCanvas, RectangleF destRect)
        {
            // Both rects are clipped to their own canvas bounds before their sizes are compared,
            // so the raw copy only touches in-bounds rows.
            sourceRect.Intersect(new RectangleF(0, 0, sourceCanvas.Width, sourceCanvas.Height));
            destRect.Intersect(new RectangleF(0, 0, destCanvas.Width, destCanvas.Height));

            // Equal clipped sizes allow a raw row-by-row copy; any difference in width or height
            // goes to the scaled draw below.
            if (sourceRect.Width == destRect.Width && sourceRect.Height == destRect.Height)
            {
                // copy
                BlendSizes bs = new BlendSizes();
                IntPtr destPtr = destCanvas.LockBytes();
                IntPtr sourcePtr = sourceCanvas.LockBytes();
                bs.bytesPerRow = ((uint)sourceRect.Width) * 4;
                bs.fullBytesPerRowSource = sourceCanvas.Width * 4;
                bs.fullBytesPerRowDest = destCanvas.Width * 4;
                // Float rects are truncated to ints, and a start address is row stride times Y
                // plus X times 4; e.g. a destination 200 px wide with destRect at (10, 5) starts
                // 800 * 5 + 40 = 4040 bytes in.
                IntPtr destPtrCopy = destPtr + bs.fullBytesPerRowDest * (int)destRect.Y + (int)destRect.X * 4;
                IntPtr srcPtrCopy = sourcePtr + bs.fullBytesPerRowSource * (int)sourceRect.Y + (int)sourceRect.X * 4;
                int threads = Math.Min(8, Environment.ProcessorCount);

                // we can't actually copy the underlying data since C# has no function to do so, we need to loop
                threads = Math.Min((int)sourceRect.Height, threads);
                // The task count is capped at 8, at the processor count and at the row count;
                // regions of 64 rows or fewer are copied on the calling thread.
                if (sourceRect.Height <= 64.0f)
                {
                    threads = 1;
                }

                if (threads == 1)
                {
                    // The end address is Height source strides past the start, so the loop copies
                    // exactly Height rows.
                    IntPtr srcPtrEnd = srcPtrCopy + bs.fullBytesPerRowSource * (int)sourceRect.Height;
                    long srcPtrEndInt = srcPtrEnd.ToInt64();
                    while (srcPtrCopy.ToInt64() < srcPtrEndInt)
                    {
                        MemoryUtility.CopyMemory(destPtrCopy, srcPtrCopy, bs.bytesPerRow);
                        srcPtrCopy += bs.fullBytesPerRowSource;
                        destPtrCopy += bs.fullBytesPerRowDest;
                    }
                }
                else
                {
                    Task[] tasks = new Task[threads];
                    // Rows are split evenly and the last task takes the remainder; e.g. 100 rows
                    // on 8 tasks gives 12 rows each and 100 - 12 * 7 = 16 rows for the last.
                    int threadHeight = (int)sourceRect.Height / threads;
                    int lastThreadHeight = (int)sourceRect.Height - (threadHeight * (threads - 1));

                    for (int i = 0; i < threads; i++)
                    {
                        RowCopyState r = new RowCopyState
                        {
                            bs = bs,
                            srcPtrCopy = srcPtrCopy,
                            height = (i == threads - 1 ? lastThreadHeight : threadHeight),
                            dstPtrCopy = destPtrCopy
                        };
                        // Advances the outer cursors past this task's rows, so the next task
                        // starts where this one ends.
                        srcPtrCopy += r.height * r.bs.fullBytesPerRowSource;
                        destPtrCopy += r.height * r.bs.fullBytesPerRowDest;

                        tasks[i] = Task.Factory.StartNew(() =>
                        {
                            IntPtr srcPtrEnd = r.srcPtrCopy + r.bs.fullBytesPerRowSource * r.height;
                            long srcPtrEndInt = srcPtrEnd.ToInt64();
                            while (r.srcPtrCopy.ToInt64() < srcPtrEndInt)
                            {
                                MemoryUtility.CopyMemory(r.dstPtrCopy, r.srcPtrCopy, r.bs.bytesPerRow);
                                r.srcPtrCopy += r.bs.fullBytesPerRowSource;
                                r.dstPtrCopy += r.bs.fullBytesPerRowDest;
                            }
                        });
                    }

                    // Blocks until every task is done, so the canvases are unlocked only after all
                    // rows are copied.
                    Task.WaitAll(tasks);
                }

                sourceCanvas.UnlockBytes();
                destCanvas.UnlockBytes();
            }
            else
            {
                // resize
                BlendMode origBlendMode = destCanvas.Painter.BlendMode;
                float origOpacity = destCanvas.Painter.Opacity;
                // Copy mode at full opacity makes the scaled draw replace destination pixels
                // instead of blending with them; the painter's previous settings are restored
                // afterwards.
                destCanvas.Painter.BlendMode = BlendMode.Copy;
                destCanvas.Painter.Opacity = 1.0f;
                destCanvas.DrawCanvas(sourceCanvas, sourceRect, destRect);
                destCanvas.Painter.Opacity = origOpacity;
                destCanvas.Painter.BlendMode = origBlendMode;
            }
        }
    }
}
