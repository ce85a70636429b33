/*
 * Loads typefaces from the Fonts asset folder through a single shared instance. Initialize must
 * run first: it stores the resources and a sorted list of font file names, so indices into
 * FontFiles stay stable. GetFont caches each loaded typeface by file name under a lock. It returns
 * null for blank names and for files that fail to load; failed loads are not cached, so later
 * calls try again.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Content.Res;
using Java.IO;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Loads fonts
    /// </summary>
    public class FontController
    {
        public static readonly FontController Instance = new FontController();
        Resources res;

        readonly SortedDictionary<string, Typeface> fonts = new SortedDictionary<string, Typeface>();

        private FontController()
        {
        }

        public void Initialize(Resources res)
        {
            this.res = res;
            string[] files = this.res.Assets.List("Fonts");
            Array.Sort(files);
            FontFiles = files;
        }

        public Typeface GetFont(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return null;
            }
            lock (this)
            {
                Typeface tf;
                if (!fonts.TryGetValue(fileName, out tf))
                {
                    try
                    {
                        tf = Typeface.CreateFromAsset(res.Assets, "Fonts" + File.Separator + fileName);
                        fonts[fileName] = tf;
                    }
                    catch
                    {
                        // typeface does not exist, ok
                        tf = null;
                    }
                }
                return tf;
            }
        }

        public Typeface GetFont(int index)
        {
            // The index must fall within FontFiles, and Initialize must have run so that FontFiles
            // is set.
            return GetFont(FontFiles[index]);
        }

        public string[] FontFiles { get; private set; }
    }
}
