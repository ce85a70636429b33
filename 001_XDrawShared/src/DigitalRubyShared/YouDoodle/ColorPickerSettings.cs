using System;
using System.Collections.Generic;
using System.IO;

using Newtonsoft.Json;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Settings color picker
    /// </summary>
    public class ColorPickerSettings
    {
        /// <summary>
        /// Root path for the color picker files
        /// </summary>
        public static string RootPath = "DRColorPicker";

        private static readonly ColorPickerSettings instance = new ColorPickerSettings();

        private readonly List<ColorPickerColor> favoriteColors = new List<ColorPickerColor>();
        private readonly List<ColorPickerColor> recentColors = new List<ColorPickerColor>();

        private ColorPickerSettings()
        {
        }

        /// <summary>
        /// The folder is created before reading as well as before writing.
        /// </summary>
        private void EnsurePath()
        {
            FileUtility.CreateFolder(RootPath);
        }

        /// <summary>
        /// Save settings
        /// </summary>
        public void Save()
        {
            try
            {
                EnsurePath();
                string path = FileUtility.Combine(RootPath, "DRColorPicker.json");
                using (Stream stream = FileUtility.CreateFile(path))
                using (JsonTextWriter writer = new JsonTextWriter(new StreamWriter(stream)))
                {
                    // Writes the public FavoriteColors and RecentColors lists; disposing the
                    // writer flushes the text to the file. Errors are logged, not thrown.
                    JsonSerializer.CreateDefault().Serialize(writer, this);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error saving color settings: {0}", ex);
            }
        }

        /// <summary>
        /// Load settings
        /// </summary>
        public bool Load()
        {
            try
            {
                EnsurePath();
                string path = FileUtility.Combine(RootPath, "DRColorPicker.json");
                // A missing file returns false without logging; read errors are logged and also
                // return false.
                if (!FileUtility.FileExists(path))
                {
                    return false;
                }

                using (Stream stream = FileUtility.OpenFile(path))
                using (JsonTextReader reader = new JsonTextReader(new StreamReader(stream)))
                {
                    // Populate fills this instance. The list properties are read-only, so Json.NET
                    // adds the loaded colors to the lists already there rather than replacing
                    // them.
                    JsonSerializer.CreateDefault().Populate(reader, this);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error loading color settings: {0}", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Add favorite color
        /// </summary>
        /// <param name="c">Color</param>
        public void AddFavoriteColor(ColorPickerColor c)
        {
            // IndexOf uses ColorPickerColor.Equals, so an equal color moves to the front instead
            // of appearing twice. The newest color is always at index 0.
            int index = FavoriteColors.IndexOf(c);
            if (index >= 0)
            {
                FavoriteColors.RemoveAt(index);
            }
            FavoriteColors.Insert(0, c);
        }

        /// <summary>
        /// Remove favorite color
        /// </summary>
        /// <param name="c">Color</param>
        /// <returns>True if removed, false otherwise</returns>
        public bool RemoveFavoriteColor(ColorPickerColor c)
        {
            return FavoriteColors.Remove(c);
        }

        /// <summary>
        /// Add recent color
        /// </summary>
        /// <param name="c">Color</param>
        public void AddRecentColor(ColorPickerColor c)
        {
            // Same move-to-front rule as AddFavoriteColor.
            int index = RecentColors.IndexOf(c);
            if (index >= 0)
            {
                RecentColors.RemoveAt(index);
            }
            RecentColors.Insert(0, c);
        }

        /// <summary>
        /// Get the full image path for a color picker color
        /// </summary>
        /// <param name="hash">Hash</param>
        /// <returns>Full path</returns>
        public static string GetFullPath(string hash)
        {
            // E.g. hash abc gives abc_full.img under RootPath.
            return FileUtility.Combine(RootPath, hash + "_full.img");
        }

        /// <summary>
        /// Get the thumbnail image path for a color picker color
        /// </summary>
        /// <param name="hash">Hash</param>
        /// <returns>Thumbnail path</returns>
        public static string GetThumbnailPath(string hash)
        {
            return FileUtility.Combine(RootPath, hash + "_thumb.img");
        }

        /// <summary>
        /// Color picker settings instance
        /// </summary>
        public static ColorPickerSettings Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// List of favorite colors
        /// </summary>
        public List<ColorPickerColor> FavoriteColors { get { return favoriteColors; } }

        /// <summary>
        /// List of recent colors
        /// </summary>
        public List<ColorPickerColor> RecentColors { get { return recentColors; } }
    }
}
