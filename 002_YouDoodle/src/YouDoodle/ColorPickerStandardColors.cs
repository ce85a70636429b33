/*
 * Fills one page of the grid with evenly spaced, fully saturated hues, then a gray ramp from black
 * to white, then one fully transparent entry that cells draw as a cancel icon, before sizing the
 * container through the base class.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Java.IO;
using Android.Gestures;
using Android.Support.V4.View;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Colors to use for the main page, white through black and full color spectrum
    /// </summary>
    public class ColorPickerStandardColors : ColorPickerGridView
    {
        public ColorPickerStandardColors(Context context) : base(context) { }
        public ColorPickerStandardColors(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ColorPickerStandardColors(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        public override void SetupColors()
        {
            int rows = this.RowsPerPage;
            int columns = this.ColumnsPerPage;
            // This is the number of cells on one page, not rows: 6 columns by 3 rows gives 18.
            int totalFinalRows = rows * columns;
            // Two thirds of the cells go to hues: 18 cells give 12 hues, 30 degrees apart starting
            // at 0.
            int colorRows = (totalFinalRows / 3) * 2;
            int grayRows = totalFinalRows - colorRows - 1; // -1 for black so it fits in the last row

            float[] hsv = new float[] { 0.0f, 1.0f, 1.0f };
            for (int i = 0; i < colorRows; i++)
            {
                // i / colorRows stays below 1, so hue 360 never repeats hue 0.
                hsv[0] = 360.0f * ((float)i / colorRows);
                Android.Graphics.Color color = Android.Graphics.Color.HSVToColor(hsv);
                AddColor(new SelectedColor { Color = new DigitalRubyShared.Color(color.R, color.G, color.B, color.A) });
            }
            for (int i = 0; i < grayRows; i++)
            {
                // Spans 0 to 255 over grayRows: 5 grays give 0, 63, 127, 191 and 255.
                byte gray = (byte)(((float)i / (grayRows - 1)) * 255.0f);
                SelectedColor color = new SelectedColor { Color = new DigitalRubyShared.Color(gray, gray, gray, 255) };
                AddColor(color);
            }

            AddColor(new SelectedColor { Color = new DigitalRubyShared.Color(0, 0, 0, 0) });
            base.SetupColors();
        }
    }
}
