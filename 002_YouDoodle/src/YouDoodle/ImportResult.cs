/*
 * Carries what an import produced: up to two bitmaps or one color, together with the
 * ImportProperties that asked for it. Every constructor chains to the one that stores the
 * properties.
 */
using System.Collections.Generic;

using Android.Graphics;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Result of an import: the bitmaps (non-null only) or the solid color picked
    /// </summary>
    public class ImportResult
    {
        public ImportResult(ImportProperties importProperties)
        {
            ImportProperties = importProperties;
        }

        public ImportResult(Bitmap bitmap, ImportProperties importProperties) : this(bitmap, null, importProperties)
        {
        }

        public ImportResult(Bitmap bitmap1, Bitmap bitmap2, ImportProperties importProperties) : this(importProperties)
        {
            // Null bitmaps are skipped, so Bitmaps holds 0 to 2 items; callers such as
            // FramesActivity use FirstOrDefault.
            if (bitmap1 != null)
            {
                Bitmaps.Add(bitmap1);
            }
            if (bitmap2 != null)
            {
                Bitmaps.Add(bitmap2);
            }
        }

        public ImportResult(Color color, ImportProperties importProperties) : this(importProperties)
        {
            Colors.Add(color);
        }

        /// <summary>
        /// Property initializers run before any constructor body, so the chained constructors can
        /// add to these lists.
        /// </summary>
        public List<Bitmap> Bitmaps { get; } = new List<Bitmap>();
        public List<Color> Colors { get; } = new List<Color>();
        public ImportProperties ImportProperties { get; private set; }
    }
}
