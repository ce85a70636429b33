/*
 * Wires Android implementations into the shared drawing code once at startup. It points settings
 * files at the app's personal folder, installs a native memory copy, supplies texture and
 * thumbnail loaders that read bundled assets or user files, and registers canvas and alpha-mask
 * factories. Initialize builds the single instance, and its constructor runs these steps in a
 * fixed order. The texture loaders open assets through UIUtility.Activity, so that activity must
 * already be set when Initialize is called.
 */
using System;
using System.IO;

using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Android.Content.Res;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class Injections
    {
        /// <summary>
        /// Holds the one instance; Initialize checks it so that the setup steps run only once.
        /// </summary>
        private static Injections instance;

        private void SetFolderPaths()
        {
            // set up special folders
            FileUtilityImplementationSynchronous.Register();
            // The settings file goes directly in the personal folder returned by the runtime, as
            // personal-folder/YouDoodleSettings.json.
            Settings.Instance.Path = FileUtility.Combine
            (
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                "YouDoodleSettings.json"
            );
            // RootPath is rebased from its current value onto the personal folder. Running this a
            // second time would put the folder in front of it again, which is one reason setup is
            // guarded to run once.
            ColorPickerSettings.RootPath = FileUtility.Combine
            (
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                ColorPickerSettings.RootPath
            );
            // Loading happens only after RootPath has been rebased just above.
            ColorPickerSettings.Instance.Load();
        }

        private void CreateFastMemoryInjections()
        {
            // can't use memmove with IntPtr :(
            try
            {
                // The P/Invoke memcpy delegate is handed to MemoryUtility. If binding it throws,
                // the exception is logged and startup carries on without it.
                MemoryUtility.SetMemoryCopyDelegate(InjectionsPInvoke.memcpy);
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Failed to create fast memory injections: " + ex);
            }
        }

        /// <summary>
        /// Builds a solid-color bitmap by writing the color's packed ARGB int into every element of
        /// the pixel array, then hands the array to Android as an ARGB_8888 bitmap of the given
        /// width and height.
        /// </summary>
        private Bitmap CreateBitmapFromColor(SelectedColor color, int width, int height)
        {
            int argbColor = color.Color.ARGB;
            int[] dataARGB = new int[width * height * 4];
            for (int i = 0; i < dataARGB.Length; i++)
            {
                dataARGB[i] = argbColor;
            }
            return Bitmap.CreateBitmap(dataARGB, width, height, Bitmap.Config.Argb8888);
        }

        private void CreateTextureDelegates()
        {
            TextureManager.Instance.RootPath = "Textures";
            TextureManager.Instance.Extension = ".webp";
            using (var s = UIUtility.Activity.Assets.Open(TextureManager.Instance.GetThumbnailsFileName()))
            {
                // The thumbnail sheet is decoded once and kept on TextureManager;
                // ThumbnailImageDelegate later cuts individual thumbnails out of it.
                TextureManager.Instance.ThumbnailImage = BitmapFactory.DecodeStream(s);
            }
            using (var s = UIUtility.Activity.Assets.Open("Textures/Thumbnails/Texture_Thumbnails.json"))
            {
                // Thumbnail metadata is read from a fixed asset path, separately from the sheet
                // image opened just above.
                TextureManager.Instance.LoadThumbnailMetadata(s);
            }
            // Full-size textures become shaders that tile in both directions. ColorIndex 0 marks a
            // plain color or a user-supplied file: with no custom file name a 32x32 solid bitmap
            // is tiled, otherwise the custom file is decoded from its full path under the color
            // picker settings. Any other index opens the bundled asset at path.
            TextureManager.Instance.FullImageDelegate = (color, path) =>
            {
                // a lot of decoders will fail if the alpha channel is < 255, so if this is a color we always create a bitmap
                if (color.ColorIndex == 0)
                {
                    if (string.IsNullOrWhiteSpace(color.CustomFileName))
                    {
                        return new BitmapShader(CreateBitmapFromColor(color, 32, 32), Shader.TileMode.Repeat, Shader.TileMode.Repeat);
                    }
                    else
                    {
                        string fullPathToCustomTexture = ColorPickerSettings.GetFullPath(color.CustomFileName);
                        return new BitmapShader(BitmapFactory.DecodeFile(fullPathToCustomTexture), Shader.TileMode.Repeat, Shader.TileMode.Repeat); ;
                    }
                }
                using (var s = UIUtility.Activity.Assets.Open(path))
                {
                    return new BitmapShader(BitmapFactory.DecodeStream(s), Shader.TileMode.Repeat, Shader.TileMode.Repeat);
                }
            };
            // Thumbnails follow the same ColorIndex 0 split as full textures, with an 88x72 solid
            // bitmap for plain colors. Other indexes copy the rectangle r out of the shared
            // thumbnail sheet decoded earlier.
            TextureManager.Instance.ThumbnailImageDelegate = (color, r) =>
            {
                if (color.ColorIndex == 0)
                {
                    if (string.IsNullOrWhiteSpace(color.CustomFileName))
                    {
                        return CreateBitmapFromColor(color, 88, 72);
                    }
                    else
                    {
                        string fullPathToCustomTexture = ColorPickerSettings.GetFullPath(color.CustomFileName);
                        return BitmapFactory.DecodeFile(fullPathToCustomTexture);
                    }
                }
                return Bitmap.CreateBitmap(TextureManager.Instance.ThumbnailImage as Bitmap, r.X, r.Y, r.Width, r.Height);
            };
        }

        private void CreateFactoryImplementations()
        {
            // Shared code asks these factories for a canvas or an alpha mask of a given width and
            // height and gets the Android implementations back.
            GraphicsUtility.RegisterIDrawCanvas((width, height) =>
            {
                return new AndroidDrawCanvas(width, height);
            });
            GraphicsUtility.RegisterAlphaMask((width, height) => 
            {
                return new AlphaMaskImplementation(width, height);
            });
        }

        private Injections()
        {
            // Folder paths are set up first, so the color picker settings are already loaded
            // before any texture delegate can be called.
            SetFolderPaths();
            CreateFastMemoryInjections();
            CreateTextureDelegates();
            CreateFactoryImplementations();
        }

        /// <summary>
        /// Only the first call builds the instance and runs the setup; later calls do nothing. The
        /// null check takes no lock.
        /// </summary>
        public static void Initialize()
        {
            if (instance == null)
            {
                instance = new Injections();
            }
        }
    }
}
