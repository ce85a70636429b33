/*
 * Blurs a rectangle of a shared 32-bit pixel buffer in place with a box filter, and keeps the
 * change inside the row and column ranges that CircleHelper computes for the rectangle.
 * BoxBlurRect clamps the rectangle and derives an odd kernel size. It runs a horizontal pass over
 * bands of rows, waits for every band, then runs a vertical pass over bands of columns, so the
 * vertical pass reads the horizontal result. Each band updates pixels with a running channel sum,
 * saves any pixel outside its circle range before writing it, and restores those pixels once the
 * row or column is done. Initialize must be called first to supply the buffer and its size.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Applies a box blur to a rectangle of the image (horizontal and vertical passes applied one after another)
    /// </summary>
    public class BlurHelper
    {
        /// <summary>
        /// Start of the pixel buffer. The code treats it as width * height Color values, with each
        /// row width pixels after the previous one.
        /// </summary>
        private IntPtr source;
        private int width, height;

        /// <summary>
        /// Sums red, green and blue over the half-open range [start, end). The sums are reset to
        /// zero first, so an empty range gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe void CalculateSumsHorizontal(Color* start, Color* end, ref int r, ref int g, ref int b)
        {
            r = g = b = 0;
            while (start != end)
            {
                Color c = *start++;
                r += c.Red; g += c.Green; b += c.Blue;
            }
        }

        /// <summary>
        /// Sums count pixels going down one column, stepping w pixels per row. A count of 0 gives
        /// sums of 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe void CalculateSumsVertical(Color* start, int count, int w, ref int r, ref int g, ref int b)
        {
            r = g = b = 0;
            while (count != 0)
            {
                Color c = *start;
                start += w;
                count--;
                r += c.Red; g += c.Green; b += c.Blue;
            }
        }

        /// <summary>
        /// Blurs rectangle rows startY to startY+rectHeight. Each row is done in three steps: a
        /// leading edge where the window grows from halfBlurSize+1 to blurSize-1 pixels, a middle
        /// where the full window slides, and a trailing edge where it shrinks again. Each pixel is
        /// divided by the number of pixels actually summed. xOffsetRect and yOffsetRect give the
        /// position of this band inside the rectangle, which is used to look up circlesX.
        /// </summary>
        private static unsafe void BoxBlurHorizontal
        (
            Color* rawData,
            int startX,
            int startY,
            int rectWidth,
            int rectHeight,
            int width,
            int blurSize,
            int halfBlurSize,
            int halfBlurSizePlusOne,
            int xOffsetRect,
            int yOffsetRect,
            IReadOnlyList<PixelRange> circlesX
        )
        {
            Color* readStart = rawData + startX + (width * startY);
            Color* sourceEnd = readStart + (width * rectHeight);
            int r = 0, g = 0, b = 0;

            // Row index inside the whole rectangle, not inside this band, so every band reads its
            // own entries of circlesX.
            uint yIndex = (uint)yOffsetRect;
            List<OriginalPixel> savedPixels;
            // Takes a reusable list from the shared pool, or makes a new one, under a lock because
            // several tasks run this at once.
            lock (originalPixelCache)
            {
                if (originalPixelCache.Count == 0)
                {
                    savedPixels = new List<OriginalPixel>();
                }
                else
                {
                    savedPixels = originalPixelCache[originalPixelCache.Count - 1];
                    originalPixelCache.RemoveAt(originalPixelCache.Count - 1);
                }
            }
            while (readStart != sourceEnd)
            {
                Color* sourceRowEnd = readStart + width;
                // Column range of this row that may keep blurred values. Pixels outside it are
                // restored after the row is done.
                PixelRange circle = circlesX[(int)yIndex++];
                uint xIndex = (uint)xOffsetRect;

                Color* fromPtr = readStart;
                int sumLength;
                // Starts with the first halfBlurSize pixels of the row already summed.
                Color* toPtr = fromPtr + (sumLength = halfBlurSize);
                CalculateSumsHorizontal(fromPtr, toPtr, ref r, ref g, ref b);
                Color* writePtr;
                // Example with blurSize 5 (half 2). Pixel 0 becomes the average of pixels 0..2
                // (sumLength 3), and pixel 1 the average of pixels 0..3 (sumLength 4). The loop
                // stops when sumLength reaches 5.
                while ((sumLength = sumLength + 1) != blurSize)
                {
                    writePtr = readStart++;
                    Color blur = *toPtr++;
                    r += blur.Red;
                    g += blur.Green;
                    b += blur.Blue;
                    // Unsigned wraparound makes this one test true both when xIndex is below Start
                    // and when it is at or past Start + Diff, meaning the pixel is outside the
                    // circle range.
                    if (xIndex++ - circle.Start >= circle.Diff)
                    {
                        savedPixels.Add(new OriginalPixel(writePtr, *writePtr));
                    }
                    (*writePtr).Red = (byte)(((float)r / sumLength) + 0.5f);
                    (*writePtr).Green = (byte)(((float)g / sumLength) + 0.5f);
                    (*writePtr).Blue = (byte)(((float)b / sumLength) + 0.5f);
                }

                // Sums the full window centred on the first middle pixel, reading the buffer as it
                // now stands.
                CalculateSumsHorizontal(readStart - halfBlurSize, readStart + halfBlurSizePlusOne, ref r, ref g, ref b);
                fromPtr = readStart - halfBlurSize;
                toPtr = readStart + halfBlurSize;
                // With rectWidth 10 and blurSize 5, readStart is at pixel 2 and this points at
                // pixel 8. The middle loop writes pixels 2..7 and breaks after writing pixel 7.
                Color *sourceRowEndMinusBlurSize = readStart + (rectWidth - (blurSize - 1));

                // loop unwind, start at blur size and go back
                while (true)
                {
                    writePtr = readStart++;
                    if (readStart == sourceRowEndMinusBlurSize)
                    {
                        if (xIndex++ - circle.Start >= circle.Diff)
                        {
                            savedPixels.Add(new OriginalPixel(writePtr, *writePtr));
                        }
                        (*writePtr).Red = (byte)(((float)r / blurSize) + 0.5f);
                        (*writePtr).Green = (byte)(((float)g / blurSize) + 0.5f);
                        (*writePtr).Blue = (byte)(((float)b / blurSize) + 0.5f);
                        break;
                    }
                    Color unblur = *fromPtr++;
                    int writeRed = (int)(((float)r / blurSize) + 0.5f);
                    int writeGreen = (int)(((float)g / blurSize) + 0.5f);
                    int writeBlue = (int)(((float)b / blurSize) + 0.5f);
                    // The sum must keep matching what is stored in the window. The pixel leaving
                    // at fromPtr already holds its blurred value and is removed as stored. The
                    // pixel just written stays in the window, so its change (new minus old) is
                    // added back before the next original pixel at toPtr is added.
                    int rDiff = unblur.Red - (writeRed - (*writePtr).Red);
                    int gDiff = unblur.Green - (writeGreen - (*writePtr).Green);
                    int bDiff = unblur.Blue - (writeBlue - (*writePtr).Blue);
                    if (xIndex++ - circle.Start >= circle.Diff)
                    {
                        savedPixels.Add(new OriginalPixel(writePtr, *writePtr));
                    }
                    (*writePtr).Red = (byte)writeRed;
                    (*writePtr).Green = (byte)writeGreen;
                    (*writePtr).Blue = (byte)writeBlue;
                    Color blurColor = *++toPtr;
                    r = r - rDiff + blurColor.Red;
                    g = g - gDiff + blurColor.Green;
                    b = b - bDiff + blurColor.Blue;
                };
                // Trailing edge. In the width-10 example the sum covers pixels 6..9. Pixel 8 gets
                // that sum divided by 4, and pixel 9 gets pixels 7..9 divided by 3.
                sumLength = blurSize;
                fromPtr = readStart - halfBlurSize;
                CalculateSumsHorizontal(fromPtr, readStart + halfBlurSize, ref r, ref g, ref b);
                while ((sumLength = sumLength - 1) != halfBlurSize)
                {
                    writePtr = readStart++;
                    Color unblur = *fromPtr++;
                    if (xIndex++ - circle.Start >= circle.Diff)
                    {
                        savedPixels.Add(new OriginalPixel(writePtr, *writePtr));
                    }
                    (*writePtr).Red = (byte)(((float)r / sumLength) + 0.5f);
                    (*writePtr).Green = (byte)(((float)g / sumLength) + 0.5f);
                    (*writePtr).Blue = (byte)(((float)b / sumLength) + 0.5f);
                    r -= unblur.Red;
                    g -= unblur.Green;
                    b -= unblur.Blue;
                }

                // Moves to the next image row by the full image width, not the rectangle width.
                readStart = sourceRowEnd;

                // Puts back the pixels outside the circle range, then empties the list so the next
                // row starts clean.
                foreach (OriginalPixel orig in savedPixels)
                {
                    *orig.Pixel = orig.OrigPixel;
                }
                savedPixels.Clear();
            }
            // Returns the list to the shared pool for the next band or pass.
            lock (originalPixelCache)
            {
                originalPixelCache.Add(savedPixels);
            }
        }

        /// <summary>
        /// Column version of BoxBlurHorizontal. It uses the same three steps, stepping by width
        /// pixels. Here xOffsetRect is the column offset used to look up circlesY, and yOffsetRect
        /// is the starting row index that is compared against each range.
        /// </summary>
        private static unsafe void BoxBlurVertical
        (
            Color* rawData,
            int rectX,
            int rectY,
            int rectWidth,
            int rectHeight,
            int width,
            int blurSize,
            int halfBlurSize,
            int blurSizeMinusOne,
            int halfBlurWidth,
            int xOffsetRect,
            int yOffsetRect,
            IReadOnlyList<PixelRange> circlesY
        )
        {
            int r = 0, g = 0, b = 0, rDiff, gDiff, bDiff, lastWriteRed, lastWriteGreen, lastWriteBlue;

            int stopX = rectX + rectWidth;
            int firstPixelSomeWhereX = rectY * width;
            // Counts columns inside the rectangle and selects this column's entry of circlesY.
            int yIndex = xOffsetRect;
            List<OriginalPixel> savedPixels;
            lock (originalPixelCache)
            {
                if (originalPixelCache.Count == 0)
                {
                    savedPixels = new List<OriginalPixel>();
                }
                else
                {
                    savedPixels = originalPixelCache[originalPixelCache.Count - 1];
                    originalPixelCache.RemoveAt(originalPixelCache.Count - 1);
                }
            }
            for (int x = rectX; x != stopX; x++)
            {
                Color* readStart = rawData + x + firstPixelSomeWhereX;
                PixelRange circle = circlesY[yIndex++];
                // Counts rows down the column for the range test.
                uint xIndex = (uint)yOffsetRect;

                Color* fromPtr = readStart;
                int sumLength;
                Color* toPtr = readStart + (sumLength = halfBlurSize) * width;
                CalculateSumsVertical(fromPtr, sumLength, width, ref r, ref g, ref b);
                Color* writePtr;
                while ((sumLength = sumLength + 1) != blurSize)
                {
                    writePtr = readStart;
                    Color blur = *toPtr;
                    readStart += width;
                    toPtr += width;
                    r += blur.Red;
                    g += blur.Green;
                    b += blur.Blue;
                    if (xIndex++ - circle.Start >= circle.Diff)
                    {
                        savedPixels.Add(new OriginalPixel(writePtr, *writePtr));
                    }
                    (*writePtr).Red = (byte)(((float)r / sumLength) + 0.5f);
                    (*writePtr).Green = (byte)(((float)g / sumLength) + 0.5f);
                    (*writePtr).Blue = (byte)(((float)b / sumLength) + 0.5f);
                }

                CalculateSumsVertical(readStart - halfBlurWidth, blurSize, width, ref r, ref g, ref b);
                fromPtr = readStart - halfBlurWidth;
                toPtr = readStart + halfBlurWidth;
                // Stops the middle loop so that blurSize - 1 rows remain for the trailing edge,
                // just as in the horizontal pass.
                Color* sourceRowEndMinusBlurWidth = readStart + ((rectHeight - (blurSize - 1)) * width);

                // loop unwind, start at blur size and go back
                while (true)
                {
                    writePtr = readStart;
                    // Averages are computed before the end check, so the same values serve both
                    // the final middle write and the running-sum update.
                    lastWriteRed = (byte)(((float)r / blurSize) + 0.5f);
                    lastWriteGreen = (byte)(((float)g / blurSize) + 0.5f);
                    lastWriteBlue = (byte)(((float)b / blurSize) + 0.5f);
                    if ((readStart += width) == sourceRowEndMinusBlurWidth)
                    {
                        if (xIndex++ - circle.Start >= circle.Diff)
                        {
                            savedPixels.Add(new OriginalPixel(writePtr, *writePtr));
                        }
                        (*writePtr).Red = (byte)lastWriteRed;
                        (*writePtr).Green = (byte)lastWriteGreen;
                        (*writePtr).Blue = (byte)lastWriteBlue;
                        break;
                    }
                    Color unblur = *fromPtr;
                    fromPtr += width;
                    rDiff = unblur.Red - (lastWriteRed - (*writePtr).Red);
                    gDiff = unblur.Green - (lastWriteGreen - (*writePtr).Green);
                    bDiff = unblur.Blue - (lastWriteBlue - (*writePtr).Blue);
                    if (xIndex++ - circle.Start >= circle.Diff)
                    {
                        savedPixels.Add(new OriginalPixel(writePtr, *writePtr));
                    }
                    (*writePtr).Red = (byte)lastWriteRed;
                    (*writePtr).Green = (byte)lastWriteGreen;
                    (*writePtr).Blue = (byte)lastWriteBlue;
                    toPtr += width;
                    Color blurColor = *toPtr;
                    r = r - rDiff + blurColor.Red;
                    g = g - gDiff + blurColor.Green;
                    b = b - bDiff + blurColor.Blue;
                };

                // The trailing edge starts from the last blurSize - 1 rows and shrinks down to
                // halfBlurSize, as in the horizontal pass.
                sumLength = blurSizeMinusOne;
                fromPtr = readStart - halfBlurSize * width;
                CalculateSumsVertical(fromPtr, sumLength, width, ref r, ref g, ref b);
                while (sumLength != halfBlurSize)
                {
                    writePtr = readStart;
                    Color unblur = *fromPtr;
                    readStart += width;
                    fromPtr += width;
                    if (xIndex++ - circle.Start >= circle.Diff)
                    {
                        savedPixels.Add(new OriginalPixel(writePtr, *writePtr));
                    }
                    (*writePtr).Red = (byte)(((float)r / sumLength) + 0.5f);
                    (*writePtr).Green = (byte)(((float)g / sumLength) + 0.5f);
                    (*writePtr).Blue = (byte)(((float)b / sumLength) + 0.5f);
                    r -= unblur.Red;
                    g -= unblur.Green;
                    b -= unblur.Blue;
                    sumLength--;
                }

                // Restores this column's pixels that lie outside the range before the next column
                // reads its neighbours.
                foreach (OriginalPixel orig in savedPixels)
                {
                    *orig.Pixel = orig.OrigPixel;
                }
                savedPixels.Clear();
            }
            lock (originalPixelCache)
            {
                originalPixelCache.Add(savedPixels);
            }
        }

        /// <summary>
        /// Stores the buffer and its size. All later BoxBlurRect calls use these.
        /// </summary>
        public void Initialize(IntPtr source, int width, int height)
        {
            this.source = source;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Reusable lists of saved pixels, shared between blur tasks
        /// </summary>
        private static readonly List<List<OriginalPixel>> originalPixelCache = new List<List<OriginalPixel>>();

        /// <summary>
        /// Returns the rectangle that was actually blurred after clamping. It returns an empty
        /// Rectangle when clamping fails or the rectangle is too small for a kernel of 3.
        /// </summary>
        public unsafe Rectangle BoxBlurRect(Rectangle rect, int intensity)
        {
            if (!CircleHelper.Instance.ClampRect(ref rect, width, height))
            {
                return new Rectangle();
            }
            // The kernel is limited to one less than the smaller side, raised to at least 3, and
            // made odd. For example, an intensity of 10 on a 5x8 rectangle becomes 4, then 5.
            intensity = Math.Min(intensity, Math.Min(rect.Width - 1, rect.Height - 1));
            intensity = Math.Max(intensity, 3);
            if ((intensity & 1) == 0)
            {
                intensity++;
            }
            // Only rectangles narrower or shorter than 3 pixels reach this. A height of 2 forces
            // the kernel up to 3, which is larger than the rectangle, so nothing is blurred.
            if (intensity > rect.Width || intensity > rect.Height)
            {
                return new Rectangle();
            }
            int halfBlurSize = (intensity >> 1);
            // Half the kernel measured in buffer pixels, used to step whole rows in the vertical
            // pass.
            int halfBlurWidth = width * halfBlurSize;
            int halfBlurSizePlusOne = halfBlurSize + 1;
            int blurSizeMinusOne = intensity - 1;

            // At most 8 bands run at once, and fewer on machines with fewer processors.
            int maxTasks = Math.Min(8, Environment.ProcessorCount);
            // Builds CirclesX and CirclesY for this rectangle's half-width. Both passes read them.
            CircleHelper.Instance.CalculateCircleForRadius(rect.Width / 2);
            if (maxTasks == 1)
            {
                BoxBlurHorizontal((Color*)source.ToPointer(), rect.X, rect.Y, rect.Width, rect.Height, width, intensity, halfBlurSize, halfBlurSizePlusOne, 0, 0, CircleHelper.Instance.CirclesX);
            }
            else
            {
                // The rectangle is split into horizontal bands, and the last band takes the
                // remainder. For example, a height of 100 with 8 tasks gives 7 bands of 12 rows
                // and a last band of 16.
                int iterations = Math.Min(rect.Height, maxTasks);
                int y = rect.Y;
                int subHeight = rect.Height / iterations;
                int lastSubHeight = rect.Height - (subHeight * (iterations - 1));
                Task[] tasks = new Task[iterations];
                for (int i = 0; i < iterations; i++)
                {
                    int startYCopy = y;
                    int iCopy = i;
                    tasks[i] = Task.Factory.StartNew(() =>
                    {
                        // Each task reads and writes only its own rows, because the horizontal
                        // blur stays within a row.
                        BoxBlurHorizontal((Color*)source.ToPointer(), rect.X, startYCopy, rect.Width, (iCopy == iterations - 1 ? lastSubHeight : subHeight), width, intensity, halfBlurSize, halfBlurSizePlusOne, 0, startYCopy - rect.Y, CircleHelper.Instance.CirclesX);
                    });
                    y += subHeight;
                }
                // The vertical pass must not start until every row is blurred, because it reads
                // the horizontal results.
                Task.WaitAll(tasks);
            }

            {
                if (maxTasks == 1)
                {
                    BoxBlurVertical((Color*)source.ToPointer(), rect.X, rect.Y, rect.Width, rect.Height, width, intensity, halfBlurSize, blurSizeMinusOne, halfBlurWidth, 0, 0, CircleHelper.Instance.CirclesY);
                }
                else
                {
                    // Splits the rectangle into column bands the same way, so each task owns
                    // separate columns.
                    int iterations = Math.Min(rect.Width, maxTasks);
                    int x = rect.X;
                    int subWidth = rect.Width / iterations;
                    int lastSubWidth = rect.Width - (subWidth * (iterations - 1));
                    Task[] tasks = new Task[iterations];
                    for (int i = 0; i < iterations; i++)
                    {
                        int startXCopy = x;
                        int iCopy = i;
                        tasks[i] = Task.Factory.StartNew(() =>
                        {
                            // The column offset selects circlesY entries. The row offset is 0
                            // because every band covers the full height.
                            BoxBlurVertical((Color*)source, startXCopy, rect.Y, (iCopy == iterations - 1 ? lastSubWidth : subWidth), rect.Height, width, intensity, halfBlurSize, blurSizeMinusOne, halfBlurWidth, startXCopy - rect.X, 0, CircleHelper.Instance.CirclesY);
                        });
                        x += subWidth;
                    }
                    Task.WaitAll(tasks);
                }
            }

            // The returned rectangle is the clamped one, which can be smaller than the one passed
            // in.
            return rect;
        }
    }
}
