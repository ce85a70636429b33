/*
 * Builds a flood-fill mask rather than painting pixels. Initialize stores the pixel buffer, a
 * one-byte-per-pixel mask, the seed point and the tolerance, and clears the mask. It must run
 * before each FloodFill. FloodFill walks outward from the seed using three lists as stacks, marks
 * matching pixels in the mask and returns their bounding rectangle.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Helper for flood filling
    /// </summary>
    public class FloodFillHelper
    {
        public FloodFillHelper()
        {
            // A mask byte of 0 means not yet queued, 1 means queued, and 255 means filled.
            MaskEmptyValue = 0;
            MaskVisitedValue = 1;
            MaskFillValue = 255;
        }

        public byte MaskEmptyValue { get; set; }
        public byte MaskVisitedValue { get; set; }
        public byte MaskFillValue { get; set; }
        /// <summary>
        /// When true, the red, green and blue differences are multiplied by 0, so only alpha
        /// counts.
        /// </summary>
        public bool CompareAlphaOnly { get; set; }
        /// <summary>
        /// When set, this color replaces the seed pixel's color as the color to match.
        /// </summary>
        public Color? StartColor { get; private set; }
        /// <summary>
        /// The largest number of non-matching pixels in a row that a search may step across; zero
        /// turns stepping off.
        /// </summary>
        public int JumpPixelCount { get; private set; }
        public int JumpPixelMaximumAlpha { get; private set; }

        private struct PixelIndex
        {
            /// <summary>
            /// Index is the row-major offset y * width + x. JumpCount is the number of pixels
            /// stepped across to reach this one, and a match resets it to 0.
            /// </summary>
            public int Index;
            public int JumpCount;
        }

        private readonly List<PixelIndex> stackHorizLeft = new List<PixelIndex>(64);
        private readonly List<PixelIndex> stackHorizRight = new List<PixelIndex>(64);
        private readonly List<PixelIndex> stackVert = new List<PixelIndex>();
        private System.IntPtr source;
        private System.IntPtr dest;
        private int width;
        private int height;
        private int x;
        private int y;
        private int tolerance;
        private int toleranceSquared;
        private Color pickedColor;

        private void ResetState()
        {
            stackHorizLeft.Clear();
            stackHorizRight.Clear();
            stackVert.Clear();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private int MaxInt32(int x, int y)
        {
            // Branchless max: (x - y) >> 31 is all ones only when x < y. For x=3, y=7: 3 - (-4) =
            // 7.
            return x - ((x - y) & ((x - y) >> 31));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private int MinInt32(int x, int y)
        {
            return y + ((x - y) & ((x - y) >> 31));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool MatchesToleranceSquared(Color p, int toleranceMultiplierForAlphaOnly)
        {
            int dr = pickedColor.Red - p.Red;
            int dg = pickedColor.Green - p.Green;
            int db = pickedColor.Blue - p.Blue;
            int da = pickedColor.Alpha - p.Alpha;
            // Squared RGBA distance on a 0..255 scale, compared strictly, so toleranceSquared 1
            // lets only an exact match pass.
            int d2 = toleranceMultiplierForAlphaOnly * ((dr * dr) + (dg * dg) + (db * db)) + (da * da);
            return d2 < toleranceSquared;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe void PushPixel(PixelIndex index, List<PixelIndex> list, byte* maskData)
        {
            // Only pixels still empty are queued, and they are marked visited at once, so other
            // neighbors do not queue them again.
            byte* ptr = maskData + index.Index;
            if (*ptr == MaskEmptyValue)
            {
                *ptr = MaskVisitedValue;
                list.Add(index);
            }
        }

        public void Initialize(nint source, nint dest, int width, int height, int x, int y, float tolerance)
        {
            this.source = source;
            this.dest = dest;
            this.width = width;
            this.height = height;
            this.x = x;
            this.y = y;
            // The percentage becomes 0..1, is clamped to at least 0.005, then scaled by 255. A
            // tolerance of 0 becomes 1, so it matches exact colors only.
            tolerance *= 0.01f;
            tolerance = System.Math.Max(0.005f, System.Math.Min(1.0f, tolerance));
            tolerance *= 255;
            this.tolerance = (int)tolerance;
            toleranceSquared = (this.tolerance * this.tolerance);
            // dest must hold width * height bytes.
            MemoryUtility.SetMemory(dest, MaskEmptyValue, (uint)(width * height));
        }

        /// <summary>
        /// Flood fill
        /// </summary>
        /// <returns>Rectangle of the bounds that were modified, empty rectangle if no bounds were modified</returns>
        public unsafe Rectangle FloodFill()
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return new Rectangle();
            }
            Stopwatch sw = Stopwatch.StartNew();
            PixelIndex pixel = new PixelIndex();
            int maxWidthIndex = width - 1;
            int maxArrayIndex = width * height;
            // This is the first index of the last row; indices below it have a row beneath.
            int maxHeightIndex = maxArrayIndex - width;
            int top = maxArrayIndex;
            int bottom = -1;
            int right = -1;
            int left = width;
            int toleranceMultiplierForAlphaOnly = (CompareAlphaOnly ? 0 : 1);

            List<PixelIndex> currentStack = stackHorizLeft;
            stackHorizLeft.Add(new PixelIndex { Index = (y * width) + x, JumpCount = 0 });

            Color* pixels = (Color*)source.ToPointer();
            byte* maskData = (byte*)dest.ToPointer();
            // Every pixel is compared against this one color, not against its neighbor.
            pickedColor = StartColor ?? (pixels + (y * width) + x)[0];

            do
            {
                int pop = currentStack.Count - 1;
                pixel = currentStack[pop];
                currentStack.RemoveAt(pop);
                Color p = pixels[pixel.Index];
                if (MatchesToleranceSquared(p, toleranceMultiplierForAlphaOnly))
                {
                    int x = pixel.Index % width;

                    maskData[pixel.Index] = MaskFillValue;

                    // top and bottom hold flat indices and are turned into rows after the loop.
                    top = MinInt32(pixel.Index, top);
                    bottom = MaxInt32(pixel.Index, bottom);
                    left = MinInt32(x, left);
                    right = MaxInt32(x, right);

                    // Bounds checks keep neighbors from wrapping to the next row or leaving the
                    // buffer.
                    if (x != maxWidthIndex)
                    {
                        PushPixel(new PixelIndex { Index = pixel.Index + 1, JumpCount = 0 }, stackHorizRight, maskData);
                    }

                    if (x != 0)
                    {
                        PushPixel(new PixelIndex { Index = pixel.Index - 1, JumpCount = 0 }, stackHorizLeft, maskData);
                    }

                    if (pixel.Index >= width)
                    {
                        PushPixel(new PixelIndex { Index = pixel.Index - width, JumpCount = 0 }, stackVert, maskData);
                    }

                    if (pixel.Index < maxHeightIndex)
                    {
                        PushPixel(new PixelIndex { Index = pixel.Index + width, JumpCount = 0 }, stackVert, maskData);
                    }
                }
                else if (JumpPixelCount > 0 && p.Alpha <= JumpPixelMaximumAlpha && pixel.JumpCount < JumpPixelCount)
                {
                    // allow skipping - look more aggressively for a color match by checking nearby matching colored pixels
                    int x = pixel.Index % width;

                    // A transparent enough non-matching pixel is not filled. Its neighbors are
                    // still queued with JumpCount one higher, so the fill can cross gaps.
                    if (x != maxWidthIndex)
                    {
                        PushPixel(new PixelIndex { Index = pixel.Index + 1, JumpCount = pixel.JumpCount + 1 }, stackHorizRight, maskData);
                    }
                    if (x != 0)
                    {
                        PushPixel(new PixelIndex { Index = pixel.Index - 1, JumpCount = pixel.JumpCount + 1 }, stackHorizLeft, maskData);
                    }
                    if (pixel.Index >= width)
                    {
                        PushPixel(new PixelIndex { Index = pixel.Index - width, JumpCount = pixel.JumpCount + 1 }, stackVert, maskData);
                    }
                    if (pixel.Index < maxHeightIndex)
                    {
                        PushPixel(new PixelIndex { Index = pixel.Index + width, JumpCount = pixel.JumpCount + 1 }, stackVert, maskData);
                    }
                }

                // The left stack drains first, then the right, then the vertical one, so rows are
                // swept before moving up or down.
                currentStack = (stackHorizLeft.Count == 0 ? (stackHorizRight.Count == 0 ? stackVert : stackHorizRight) : stackHorizLeft);
            }
            while (currentStack.Count != 0);

            // With width 10, top index 23 and bottom index 57 give rows 2 to 5, so the height is
            // 4.
            int t = top / width;
            Rectangle rect = new Rectangle
            {
                X = left,
                Y = t,
                Width = (right - left + 1),
                Height = System.Math.Abs((bottom / width) - t) + 1
            };
            // Clearing the stacks lets the instance be reused; the mask keeps the result.
            ResetState();
            sw.Stop();
            Logger.WriteLine("Flood fill: {0}x{1}; x={2},y={3}; rect={4} {5} ms.", width, height, x, y, rect, sw.Elapsed.TotalMilliseconds);
            return rect;
        }
    }
}
