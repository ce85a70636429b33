/*
 * Recolors a rectangle of a shared 32-bit pixel buffer in place. Each pixel keeps its brightness,
 * taken as its largest channel, and gets the hue and saturation of a chosen color. Initialize
 * stores the buffer and, only when the color changes, recomputes the HSB factors and the channel
 * mapping in every scratch slot. Recolor(Rectangle) clamps the rectangle, builds the row ranges in
 * CircleHelper, and splits the rows into bands across up to 8 tasks. Each band uses its own
 * IhfSlots and changes only the pixels inside each row's range.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Changes the hue of a given rectangle
    /// </summary>
    public class RecolorHelper
    {
        private IntPtr source;
        private int width, height;

        /// <summary>
        /// Holds five one-byte cells in unmanaged memory. ihfRed, ihfGreen and ihfBlue point at
        /// whichever cells feed each output channel, so each pixel needs no branch on the hue
        /// sector.
        /// </summary>
        private class IhfSlots
        {
            public unsafe byte* ihfSlots;
            public unsafe readonly byte* ihfOne, ihfTwo, ihfThree, ihfFour, ihfFive;
            public unsafe byte* ihfRed, ihfGreen, ihfBlue;

            public unsafe void Calculate(int ihf)
            {
                // The standard six-sector table for converting HSB to RGB. Cell one holds the
                // value, two holds value*(1-s), three holds value*(1-s*f), and four holds
                // value*(1-s*(1-f)).
                switch (ihf)
                {
                    case 0:
                        ihfRed = ihfOne;
                        ihfGreen = ihfFour;
                        ihfBlue = ihfTwo;
                        break;

                    case 1:
                        ihfRed = ihfThree;
                        ihfGreen = ihfOne;
                        ihfBlue = ihfTwo;
                        break;

                    case 2:
                        ihfRed = ihfTwo;
                        ihfGreen = ihfOne;
                        ihfBlue = ihfFour;
                        break;

                    case 3:
                        ihfRed = ihfTwo;
                        ihfGreen = ihfThree;
                        ihfBlue = ihfOne;
                        break;

                    case 4:
                        ihfRed = ihfFour;
                        ihfGreen = ihfTwo;
                        ihfBlue = ihfOne;
                        break;

                    case 5:
                        ihfRed = ihfOne;
                        ihfGreen = ihfTwo;
                        ihfBlue = ihfThree;
                        break;

                    // Any sector outside 0..5 sends all three channels to cell five, which the
                    // constructor sets to zero, giving black.
                    default:
                        ihfRed = ihfFive;
                        ihfGreen = ihfFive;
                        ihfBlue = ihfFive;
                        break;
                }
            }

            public unsafe IhfSlots()
            {
                // Allocates 8 bytes, of which five cells are used. Calculate(0) gives the output
                // pointers a valid target before the first color change.
                ihfSlots = (byte*)Marshal.AllocHGlobal(sizeof(byte) * 8);
                ihfOne = ihfSlots + (0 * sizeof(byte));
                ihfTwo = ihfSlots + (1 * sizeof(byte));
                ihfThree = ihfSlots + (2 * sizeof(byte));
                ihfFour = ihfSlots + (3 * sizeof(byte));
                ihfFive = ihfSlots + (4 * sizeof(byte));
                *ihfFive = 0;
                Calculate(0);
            }

            /// <summary>
            /// Frees the unmanaged buffer when the slot is collected and clears the pointer so it
            /// cannot be freed twice.
            /// </summary>
            ~IhfSlots()
            {
                unsafe
                {
                    if (ihfSlots != null)
                    {
                        Marshal.FreeHGlobal(new IntPtr(ihfSlots));
                        ihfSlots = null;
                    }
                }
            }
        }

        /// <summary>
        /// One slot per possible task. Every task writes its cells for each pixel, so sharing a
        /// slot between tasks would mix their values.
        /// </summary>
        private readonly List<IhfSlots> slots = new List<IhfSlots>();
        private Color color;
        private float hue, saturation, brightness, hf;
        private int ihf;
        private float f, oneMinusSaturation;
        private float oneMinusSaturationTimesF, oneMinusSaturationTimesOneMinusF;

        /// <summary>
        /// Example: a hue of 0.5 gives hf 3.0, so the sector is 3 and f is 0. Only the fractional
        /// part of hue is used.
        /// </summary>
        private void OnColorChanged()
        {
            color.GetHSB(out hue, out saturation, out brightness);
            hf = (hue - (int)hue) * 6.0f;
            ihf = (int)hf;
            f = hf - ihf;
            oneMinusSaturation = 1.0f - saturation;
            oneMinusSaturationTimesF = 1.0f - (saturation * f);
            oneMinusSaturationTimesOneMinusF = 1.0f - (saturation * (1.0f - f));
            foreach (IhfSlots slot in slots)
            {
                slot.Calculate(ihf);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RecolorHelper()
        {
            for (int i = 0; i < 8; i++)
            {
                slots.Add(new IhfSlots());
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="color">Color</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        public void Initialize(IntPtr source, Color color, int width, int height)
        {
            this.source = source;
            // Factors and slot mappings are recomputed only when the color differs from the last
            // one.
            if (color != this.color)
            {
                this.color = color;
                OnColorChanged();
            }
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Recolor a band of rows
        /// </summary>
        private unsafe void Recolor
        (
            int startIndex,
            int rectWidth,
            int subHeight,
            int yOffsetCircle,
            byte* ihfOne,
            byte* ihfTwo,
            byte* ihfThree,
            byte* ihfFour,
            byte* ihfRed,
            byte* ihfGreen,
            byte* ihfBlue
        )
        {
            // Recolors subHeight rows starting at buffer index startIndex. yOffsetCircle is the
            // first row's offset inside the rectangle, used to look up CirclesX. The pointer
            // arguments are the cells of one slot.
            byte max;
            float ihfValueSaturation;
            Color* ptr = (Color*)source.ToPointer() + startIndex;
            Color* end = ptr + (width * subHeight);
            while (ptr != end)
            {
                Color* left = ptr;
                Color* right = ptr + rectWidth;
                // Only pixels from Start to Start + Diff in this row are changed.
                PixelRange circle = CircleHelper.Instance.CirclesX[yOffsetCircle++];
                left += circle.Start;
                right = left + circle.Diff;
                for (; left != right; left++)
                {
                    max = left->Blue;
                    // Branch-free maximum. When the channel is larger, the shift gives -1 and the
                    // mask keeps the negative difference, so byte wraparound makes max equal that
                    // channel. For example, max 10 and red 200 give -190, cast to 66, and 10 - 66
                    // wraps to 200.
                    max -= (byte)(max - left->Red & (max - left->Red) >> 31);
                    max -= (byte)(max - left->Green & (max - left->Green) >> 31);
                    ihfValueSaturation = max;
                    *ihfOne = max;
                    *ihfTwo = (byte)(ihfValueSaturation * oneMinusSaturation);
                    *ihfThree = (byte)(ihfValueSaturation * oneMinusSaturationTimesF);
                    *ihfFour = (byte)(ihfValueSaturation * oneMinusSaturationTimesOneMinusF);
                    // Each output channel reads whichever cell Calculate assigned to it for the
                    // current hue sector.
                    left->Red = *ihfRed;
                    left->Green = *ihfGreen;
                    left->Blue = *ihfBlue;
                }
                ptr += width;
            }
        }

        /// <summary>
        /// Recolor helper
        /// </summary>
        /// <param name="rect">Rect</param>
        /// <returns>Rectangle recolored</returns>
        public unsafe Rectangle Recolor(Rectangle rect)
        {
            if (!CircleHelper.Instance.ClampRect(ref rect, width, height))
            {
                return new Rectangle();
            }

            CircleHelper.Instance.CalculateCircleForRadius(rect.Width / 2);
            // At most 8 tasks, which matches the number of slots created in the constructor.
            int maxTasks = Math.Min(8, Environment.ProcessorCount);
            if (maxTasks == 1)
            {
                Recolor(rect.Y * width + rect.X, rect.Width, rect.Height, 0, slots[0].ihfOne, slots[0].ihfTwo, slots[0].ihfThree, slots[0].ihfFour, slots[0].ihfRed, slots[0].ihfGreen, slots[0].ihfBlue);
            }
            else
            {
                // Row bands are split as in the blur. The last band takes the remainder, for
                // example 7 bands of 12 rows and one of 16 for a height of 100.
                int iterations = Math.Min(rect.Height, maxTasks);
                int y = rect.Y;
                int subHeight = rect.Height / iterations;
                int lastSubHeight = rect.Height - (subHeight * (iterations - 1));
                Task[] tasks = new Task[iterations];
                for (int i = 0; i < iterations; i++)
                {
                    int startYCopy = y;
                    int iCopy = i;
                    // The slot is taken before the task starts, so each task writes only its own
                    // cells.
                    IhfSlots slot = slots[i];
                    tasks[i] = Task.Factory.StartNew(() =>
                    {
                        Recolor(startYCopy * width + rect.X, rect.Width, iCopy == iterations - 1 ? lastSubHeight : subHeight, startYCopy - rect.Y,
                            slot.ihfOne, slot.ihfTwo, slot.ihfThree, slot.ihfFour, slot.ihfRed, slot.ihfGreen, slot.ihfBlue);
                    });
                    y += subHeight;
                }
                Task.WaitAll(tasks);
            }
            return rect;
        }
    }
}
