using System;
using System.IO;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Collections.Generic;
using System.Diagnostics;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Manager for textures
    /// </summary>
    public class TextureManager
    {
        /// <summary>
        /// Singleton instance of the texture manager
        /// </summary>
        public static readonly TextureManager Instance = new TextureManager();

        /// <summary>
        /// Number of full texture images kept in the cache. When the cache grows beyond this number, the least recently used
        /// images are dropped from it. Texture images are fairly large objects, so keep this value small.
        /// </summary>
        public int FullImageCacheCount { get; set; }

        /// <summary>
        /// Thumbnail of the whole texture sheet. Can be in any form your code likes, an array of UIImage for iOS for example.
        /// </summary>
        public object ThumbnailImage { get; set; }

        /// <summary>
        /// Callback to load a full image
        /// </summary>
        public TextureManagerImageDelegate FullImageDelegate { get; set; }

        /// <summary>
        /// Callback to load a thumbnail image
        /// </summary>
        public TextureManagerImageThumbnailDelegate ThumbnailImageDelegate { get; set; }

        /// <summary>
        /// Root path for texture files
        /// </summary>
        public string RootPath { get; set; }

        /// <summary>
        /// File extension for texture files
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Number of textures available
        /// </summary>
        public int TextureCount { get { return fileNames.Length; } }

        /// <summary>
        /// Entries line up with the start of fileNames by index. Index 0 and index 1 are
        /// transparent placeholders. Indices from colors.Length onward are textures only, so
        /// GetColor falls back to white for them.
        /// </summary>
        private static readonly Color[] colors = new Color[] {
            new Color(0, 0, 0, 0) /* Color wheel */,
            new Color(0, 0, 0, 0) /* Transparency */,
            new Color(255, 255, 255, 255) /* White */,
            new Color(0, 0, 0, 255) /* Black */,
            new Color(255, 0, 0, 255) /* Red */,
            new Color(0, 255, 0, 255) /* Green */,
            new Color(0, 0, 255, 255) /* Blue */,
            new Color(255, 255, 0, 255) /* Yellow */,
            new Color(255, 127, 0, 255) /* Orange */,
            new Color(150, 76, 0, 255) /* Brown */,
            new Color(159, 0, 197, 255) /* Purple */,
            new Color(128, 128, 128, 255) /* Gray */,
            new Color(255, 0, 255, 255) /* Fuchsia */,
            new Color(128, 0, 0, 255), /* Maroon */
        };

        /// <summary>
        /// The order here defines the index space of SelectedColor.ColorIndex. Inserting or
        /// reordering entries changes which texture every index maps to. TextureCount is this
        /// array's length.
        /// </summary>
        private static readonly string[] fileNames = new string[]
        {
           "Texture_ColorWheel", "Texture_Transparency", "Texture_White", "Texture_Black", "Texture_Red", "Texture_Green", "Texture_Blue",
            "Texture_Yellow", "Texture_Orange", "Texture_Brown", "Texture_Purple", "Texture_Gray", "Texture_Fuchsia", "Texture_Maroon", "Texture_Alien1",
            "Texture_Alien2", "Texture_Alien3", "Texture_Alien4", "Texture_Alien5", "Texture_Alien6", "Texture_Alien7", "Texture_Alien8", "Texture_Brick1",
            "Texture_Chocolate1", "Texture_Cloth1", "Texture_Cloth2", "Texture_Cloth3", "Texture_Cloth4", "Texture_Cloth5", "Texture_Cloth6",
            "Texture_Cloth7", "Texture_Cloth8", "Texture_Cloth9", "Texture_Cloth10", "Texture_Cloth11", "Texture_Cloth12", "Texture_Cloth13",
            "Texture_Cloth14", "Texture_Grass1", "Texture_Grass2", "Texture_Grass3", "Texture_Clouds1", "Texture_Clouds2", "Texture_Fire1",
            "Texture_Fire2", "Texture_Fire3", "Texture_Fire4", "Texture_Fire5", "Texture_Fire6", "Texture_Gold1", "Texture_Glass1", "Texture_Glass2",
            "Texture_Rock2", "Texture_Fun1", "Texture_Fun2", "Texture_Fun3", "Texture_Fun4", "Texture_Fun5", "Texture_Fun6", "Texture_Fun7", "Texture_Fun8",
            "Texture_Fun9", "Texture_Fun10", "Texture_Fun11", "Texture_Fun12", "Texture_Fun13", "Texture_Fun14", "Texture_Fun15", "Texture_Fun16",
            "Texture_Fun17", "Texture_Fun18", "Texture_Food1", "Texture_Lace1", "Texture_Lace2", "Texture_Lace3", "Texture_Marble1", "Texture_Marble2",
            "Texture_Marble3", "Texture_Marble4", "Texture_Marble5", "Texture_Metal1", "Texture_Metal2", "Texture_Metal3", "Texture_Metal4", "Texture_Metal5",
            "Texture_Metal6", "Texture_Metal7", "Texture_Metal8", "Texture_Metal9", "Texture_Metal10", "Texture_Metal11", "Texture_Paper1", "Texture_Paper2",
            "Texture_Rock1", "Texture_Sand1", "Texture_Sand2", "Texture_Sand3", "Texture_Space1", "Texture_Space2", "Texture_Space3", "Texture_Space4", "Texture_Space5",
            "Texture_Space6", "Texture_Stars1", "Texture_Tile1", "Texture_Water1", "Texture_Water2", "Texture_Wood1", "Texture_Wood2", "Texture_Wood3", "Texture_Wood4",
            "Texture_Wood5", "Texture_Hatch1", "Texture_Hatch2"
        };

        /// <summary>
        /// Most recently used entry is kept at index 0. A linear scan is used because the list
        /// stays near FullImageCacheCount entries.
        /// </summary>
        private readonly List<KeyValuePair<string, object>> fullImagesCache = new List<KeyValuePair<string, object>>(10);
        private readonly Dictionary<string, object> thumbnailImagesCache = new Dictionary<string, object>();
        private readonly Dictionary<string, Rectangle> thumbnailRectangles = new Dictionary<string, Rectangle>();

        /// <summary>
        /// LRU lookup. A hit moves the entry to the front. On a miss the delegate is asked, and a
        /// null result is not cached, so the next call asks the delegate again.
        /// </summary>
        private T GetFullImage<T>(SelectedColor color, string path, TextureManagerImageDelegate d, List<KeyValuePair<string, object>> cache) where T : class
        {
            object image;
            for (int i = 0; i < cache.Count; i++)
            {
                KeyValuePair<string, object> kv = cache[i];
                if (kv.Key == path)
                {
                    cache.RemoveAt(i);
                    cache.Insert(0, kv); // was found, put at front
                    // Cast with as, so asking for a different T than the cached object's type
                    // returns null while the entry stays cached.
                    return (kv.Value as T);
                }
            }
            image = (d == null ? default(T) : d(color, path) as T);
            if (image != null)
            {
                // not found in the cache, add it to the front, removing the last one if the cache is at capacity
                cache.Insert(0, new KeyValuePair<string, object>(path, image));
                // A loop rather than a single removal, so lowering FullImageCacheCount trims the
                // cache on the next insert. With a count of 0 or less, the new image is evicted at
                // once but still returned.
                while (cache.Count > FullImageCacheCount)
                {
                    cache.RemoveAt(cache.Count - 1);
                }
            }
            return (image as T);
        }

        /// <summary>
        /// Create a texture manager
        /// </summary>
        public TextureManager()
        {
            // Matches the initial capacity of fullImagesCache.
            FullImageCacheCount = 10;
        }

        /// <summary>
        /// Load the thumbnail rectangles from the thumbnail sheet JSON metadata
        /// </summary>
        /// <param name="thumbnailMetadata">Stream containing the JSON metadata</param>
        public void LoadThumbnailMetadata(Stream thumbnailMetadata)
        {
            Stopwatch timer = Stopwatch.StartNew();
            JsonTextReader reader = new JsonTextReader(new StreamReader(thumbnailMetadata));
            // The root must be an object whose first property is "frames". The third Read moves
            // onto the start of the frames value.
            if (!reader.Read() || reader.TokenType != JsonToken.StartObject ||
                !reader.Read() || reader.TokenType != JsonToken.PropertyName || (reader.Value as string) != "frames" ||
                !reader.Read())
            {
                throw new InvalidDataException("Must be starting with an object of 'frames'");
            }
            // Scans every remaining token, and only property names start an entry. Tokens that
            // don't fit the expected shape are skipped.
            while (reader.Read())
            {
                if (reader.TokenType != JsonToken.PropertyName)
                {
                    continue;
                }
                string fileName = reader.Value as string;
                // An entry must look like name: { "frame": { "x", "y", "w", "h" } }, with the keys
                // in exactly that order and integer values. Anything else is silently ignored. For
                // example, "Texture_Red_R": {"frame": {"x": 0, "y": 64, "w": 64, "h": 64}} stores
                // a rectangle at 0,64 of size 64x64.
                if (reader.Read() && reader.TokenType == JsonToken.StartObject &&
                    reader.Read() && reader.TokenType == JsonToken.PropertyName && (reader.Value as string) == "frame" &&
                    reader.Read() && reader.TokenType == JsonToken.StartObject)
                {
                    Rectangle r = new Rectangle();
                    if (reader.Read() && reader.TokenType == JsonToken.PropertyName && (reader.Value as string) == "x" &&
                        reader.Read() && reader.TokenType == JsonToken.Integer)
                    {
                        r.X = Convert.ToInt32(reader.Value);
                        if (reader.Read() && reader.TokenType == JsonToken.PropertyName && (reader.Value as string) == "y" &&
                            reader.Read() && reader.TokenType == JsonToken.Integer)
                        {
                            r.Y = Convert.ToInt32(reader.Value);
                            if (reader.Read() && reader.TokenType == JsonToken.PropertyName && (reader.Value as string) == "w" &&
                                reader.Read() && reader.TokenType == JsonToken.Integer)
                            {
                                r.Width = Convert.ToInt32(reader.Value);
                                if (reader.Read() && reader.TokenType == JsonToken.PropertyName && (reader.Value as string) == "h" &&
                                    reader.Read() && reader.TokenType == JsonToken.Integer)
                                {
                                    r.Height = Convert.ToInt32(reader.Value);
                                    // Uses the indexer, so a later entry with the same name
                                    // overwrites an earlier one.
                                    thumbnailRectangles[fileName] = r;
                                }
                            }
                        }
                    }
                }
            }
            timer.Stop();
            Logger.WriteLine("Loaded thumbnail JSON in {0} milliseconds", timer.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// Get a full image for a color. This can be a large in-memory object so be mindful of usage.
        /// </summary>
        /// <param name="color">Color to get full image for</param>
        /// <returns>UIImage, Bitmap, etc. This is the object that was passed in as your override.</returns>
        public T GetFullImage<T>(SelectedColor color) where T : class
        {
            // Index 0 skips the file name and the cache. The delegate receives a null path and is
            // called on every request.
            if (color.ColorIndex == 0)
            {
                // wheel, get image directly from override
                return (FullImageDelegate == null ? default(T) : FullImageDelegate(color, null) as T);
            }
            string path = GetFullFileName(color.ColorIndex);
            return GetFullImage<T>(color, path, FullImageDelegate, fullImagesCache);
        }

        /// <summary>
        /// Get a thumbnail from the texture thumbnails image
        /// </summary>
        /// <param name="color">Color to get thumbnail for</param>
        /// <param name="outline">Whether to get the outlined variant (used for selection)</param>
        /// <returns>Image (same as you provide in ThumbnailImage and ThumbnailImageDelegate)</returns>
        public T GetThumbnailImage<T>(SelectedColor color, bool outline) where T : class
        {
            if (color.ColorIndex == 0)
            {
                // wheel, return the thumbnail without cropping
                return (ThumbnailImageDelegate == null ? default(T) : ThumbnailImageDelegate(color, new Rectangle()) as T);
            }
            string key = GetThumbnailFileName(color.ColorIndex, outline);
            object image;
            // Unbounded cache with one entry per key. The outlined and plain variants are cached
            // separately because their keys differ by suffix.
            if (thumbnailImagesCache.TryGetValue(key, out image))
            {
                return image as T;
            }
            Rectangle r;
            // With no rectangle or no delegate nothing is cached, so a later call can succeed once
            // metadata or a delegate is provided. A null returned by the delegate is cached, so it
            // is not requested again.
            if (thumbnailRectangles.TryGetValue(key, out r) && ThumbnailImageDelegate != null)
            {
                image = ThumbnailImageDelegate(color, r);
                thumbnailImagesCache[key] = image;
                return image as T;
            }
            return default(T);
        }

        /// <summary>
        /// Determine if a color index is valid
        /// </summary>
        /// <param name="index">Index to check</param>
        /// <returns>True if valid, false otherwise</returns>
        public bool HasColor(int index)
        {
            // Index 0 is excluded, and texture-only indices at or past colors.Length are not
            // counted as colors.
            return (index > 0 && index < colors.Length);
        }

        /// <summary>
        /// Get the underlying color by index for display or sampling
        /// </summary>
        /// <param name="index">Index of the color</param>
        /// <returns>The underlying color</returns>
        public Color GetColor(int index)
        {
            // Index 0 always yields transparent, matching its table entry.
            if (index == 0)
            {
                // none
                return new Color(0, 0, 0, 0);
            }
            if (index >= colors.Length)
            {
                // can't find the real color, use white as a fallback
                return new Color(255, 255, 255, 255);
            }
            return colors[index];
        }

        /// <summary>
        /// Get the texture file name for a color index
        /// </summary>
        /// <param name="index">Index of the color</param>
        /// <returns>File name</returns>
        public string GetFullFileName(int index)
        {
            // Index must lie within fileNames. For example, index 4 with Extension ".png" gives
            // "Texture_Red.png" combined with RootPath.
            return FileUtility.Combine(RootPath, fileNames[index] + Extension);
        }

        /// <summary>
        /// Get the file path to the thumbnails file. Only needed for picking using the texture thumbnail spritesheet.
        /// </summary>
        /// <returns>File name to the thmbnails file</returns>
        public string GetThumbnailsFileName()
        {
            return FileUtility.Combine(RootPath, "Thumbnails", "Texture_Thumbnails.png");
        }

        /// <summary>
        /// Get the texture thumbnail image key
        /// </summary>
        /// <param name="index">Index of the color</param>
        /// <param name="outline">True to get the outlined variant for selection, false otherwise</param>
        /// <returns>Thumbnail key</returns>
        public string GetThumbnailFileName(int index, bool outline)
        {
            // For example, index 2 with outline true gives "Texture_White_O". This key must match
            // a frame name in the thumbnail metadata for GetThumbnailImage to find a rectangle.
            string suffix = (outline ? "_O" : "_R");
            return fileNames[index] + suffix;
        }
    }
}
