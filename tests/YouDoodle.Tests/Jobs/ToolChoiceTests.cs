/*
 * Drives the app through AppRun's scripted commands (click, wait, text, pick, cancel) to check
 * choosing a tool, the colour picker's grids, wheel and import, and textures or photos used as the
 * brush colour. Launch resets the colour picker's static root path and lists before building an
 * AppRun, so each test starts as a new process would. Passing an earlier run's DataFolder to
 * Launch reloads what that run saved. Results are read from Settings.Instance, the project's
 * DrawManager, the picker's current-colour view and pixels of the draw layer's bitmap.
 */
using System.IO;
using System.Linq;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Path = System.IO.Path;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidStub;
using com.digitalruby.youdoodle;
using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;
using Xunit;

namespace YouDoodle.Tests.Jobs
{
    /// <summary>Choosing a tool and its options, colours and textures (J12-J14).</summary>
    public class ToolChoiceTests
    {
        /// <summary>
        /// The signed ARGB int is cast to uint so it compares with literals such as 0xFF3366CCu
        /// without sign trouble.
        /// </summary>
        private static uint Argb(SelectedColor c) => (uint)c.Color.ARGB;
        /// <summary>
        /// Packs the channels as 0xRRGGBB and drops alpha: red 0x33, green 0x66 and blue 0xCC give
        /// 0x3366CC, the value the favourites test expects after a relaunch.
        /// </summary>
        private static int Rgb(ColorPickerColor c) => c.Red << 16 | c.Green << 8 | c.Blue;

        /// <summary>A launch as in a new process: the colour picker's static folder and lists start over.</summary>
        private static AppRun Launch(string folder = null)
        {
            // These statics outlive one AppRun in the test process, so they are reset first; any
            // colour in the lists afterwards was put there by AppRun's own loading.
            ColorPickerSettings.RootPath = "DRColorPicker";
            ColorPickerSettings.Instance.RecentColors.Clear();
            ColorPickerSettings.Instance.FavoriteColors.Clear();
            return new AppRun(folder);
        }

        /// <summary>
        /// Assumes the brush button's drawable is a BitmapDrawable; the casts throw otherwise.
        /// </summary>
        private static Bitmap ButtonImage(AppRun app) => ((BitmapDrawable)((ImageButton)app.Device.FindView("BrushButton")).Drawable).Bitmap;

        [Fact]
        public void EachToolButtonShowsItsSettingsAndOkMakesItTheTool()
        {
            // Parallel arrays: button i must open the settings of tool i, e.g. Pencil gives Brush
            // and ShapePencil gives ShapeBrush, so both need the same length and order.
            string[] buttons = "Pencil Eraser Eyedropper Fill Scissors AirBrush ShapePencil CalligraphyPen Smudge Blur CloneStamp Recolor SprayPaint Chalk".Split(' ');
            string[] tools = "Brush Eraser EyeDropper FloodFill Scissors AirBrush ShapeBrush CalligraphyPen Smudge Blur CloneStamp Recolor SprayPaint Chalk".Split(' ');
            var app = new AppRun();
            var pv = app.Project;
            for (int i = 0; i < buttons.Length; i++)
            {
                // The output of both runs is gathered in shown, so the crash check covers opening
                // the settings as well as pressing OK.
                string shown = app.Run("click BrushButton", "wait 100", "click " + buttons[i], "wait 100");
                // The open tool's settings view is the first child of InnerToolContent.
                var settings = (BaseToolSettingsView)((ViewGroup)app.Device.FindView("InnerToolContent")).GetChildAt(0);
                DrawTool tool = System.Enum.Parse<DrawTool>(tools[i]);
                Assert.Equal(tool, settings.DrawTool);
                Assert.NotEqual(string.Empty, ((TextView)app.Device.FindView("CurrentToolName")).Text);
                shown += app.Run("click modalContentOkButton", "wait 200");
                Assert.DoesNotContain("crash", shown);
                // OK must change both the saved setting and the draw manager's live tool.
                Assert.Equal(tool, Settings.Instance.CurrentTool);
                Assert.Equal(tool, pv.DrawManager.DrawTool.DrawToolType);
            }
            // the tool button shows the tool's colour (its icon is drawn over the middle)
            ToolUi.Choose(app, "Pencil", "FillColor", 5);
            // Pixel (3, 3) is near the corner, clear of the icon; swatch 5 is blue, so the image
            // shows opaque blue there.
            Assert.Equal(unchecked((int)0xFF0000FF), ButtonImage(app).GetPixel(3, 3));
        }

        [Fact]
        public void PickerViewsSetTheColourAndRecentsAndFavouritesAreKept()
        {
            var app = Launch();
            ColorPickerIndividualColorView Current() => (ColorPickerIndividualColorView)app.Device.FindView("colorPickerMainCurrentColorView");
            // Item returns the colour of the i-th swatch view inside a grid's first child.
            SelectedColor Item(string grid, int i) => ((ColorPickerIndividualColorView)((ViewGroup)((ViewGroup)app.Device.FindView(grid)).GetChildAt(0)).GetChildAt(i)).Color;

            app.Run("click BrushButton", "wait 100", "click Pencil", "wait 100");
            // Index 0 of a tool's colour strip is the custom swatch.
            ToolUi.Tap(app, "FillColor", 0); // the custom colour swatch opens the colour picker
            ToolUi.Tap(app, "colorPickerMainStandardColors", 2);
            Assert.Equal(Argb(Item("colorPickerMainStandardColors", 2)), Argb(Current().Color));
            app.Run("click colorPickerMainHueButton", "wait 200");
            SelectedColor hue = Item("ColorPickerHueViewGrid", 0);
            ToolUi.Tap(app, "ColorPickerHueViewGrid", 0);
            Assert.Equal(Argb(hue), Argb(Current().Color));
            // The typed hex 3366CC is taken as an opaque colour, 0xFF3366CC.
            app.Run("click colorPickerMainWheelButton", "wait 200", "text ColorPickerWheelViewRGBEditText 3366CC", "click modalContentOkButton", "wait 100");
            Assert.Equal(0xFF3366CCu, Argb(Current().Color));
            Assert.Contains("toast: Added to favorites", app.Run("click colorPickerMainAddFavorite"));
            // The first OK closes the colour picker and the second the tool settings, which stores
            // the colour in BrushFillColor.
            app.Run("click modalContentOkButton", "wait 100", "click modalContentOkButton", "wait 200");
            Assert.Equal(0xFF3366CCu, Argb(Settings.Instance.BrushFillColor));

            // favourites and recents give the colour back
            app.Run("click BrushButton", "wait 100");
            ToolUi.Tap(app, "FillColor", 0);
            // Another standard colour is chosen first, so matching 0xFF3366CC afterwards shows the
            // favourites grid gave the colour back.
            ToolUi.Tap(app, "colorPickerMainStandardColors", 0);
            app.Run("click colorPickerMainFavoritesButton", "wait 200");
            // a layout pass that leaves the grid no width (collapsed) reloads it without a crash
            View favourites = app.Device.FindView("ColorPickerGridView");
            // Right equals left here, so the grid is laid out with zero width.
            favourites.Layout(favourites.Left, favourites.Top, favourites.Left, favourites.Bottom);
            Assert.DoesNotContain("crash", app.Run("wait 200"));
            ToolUi.Tap(app, "ColorPickerGridView", 0);
            Assert.Equal(0xFF3366CCu, Argb(Current().Color));
            // Changing the colour again before the recents grid keeps that check meaningful too.
            ToolUi.Tap(app, "colorPickerMainStandardColors", 0);
            app.Run("click colorPickerMainLastButton", "wait 200");
            ToolUi.Tap(app, "ColorPickerGridView", 0);
            Assert.Equal(0xFF3366CCu, Argb(Current().Color));
            // Both Cancels leave the brush colour unchanged; the lists were already updated.
            app.Run("click modalContentCancelButton", "wait 100", "click modalContentCancelButton", "wait 200", "pause");

            // both lists come back on the next launch from DRColorPicker.json
            Launch(app.DataFolder);
            Assert.Equal(0x3366CC, Rgb(ColorPickerSettings.Instance.RecentColors[0]));
            Assert.Equal(0x3366CC, Rgb(ColorPickerSettings.Instance.FavoriteColors[0]));
        }

        [Fact]
        public void TextureAndImportedPhotoPaintAsTheToolColour()
        {
            var app = Launch();
            var pv = app.Project;
            // a texture of Assets/Textures: the swatch below the first row (colour index 33)
            ToolUi.Choose(app, "Pencil", "FillColor", 32);
            app.Run(ToolUi.Drag(100, 100, 200, 100, 300, 100));
            // The stroke's middle pixel is expected to match the texture file's pixel at (0, 0).
            int texture = BitmapFactory.DecodeFile(Path.Combine(Host.AppPath, "Assets", TextureManager.Instance.GetFullFileName(33))).GetPixel(0, 0);
            Assert.Equal(texture, pv.DrawView.Bitmap.GetPixel(200, 100));

            // a photo imported as a custom texture
            string photo = app.Photo("photo.png", 40, 40, Color.Blue);
            app.Run("click BrushButton", "wait 100");
            ToolUi.Tap(app, "FillColor", 0);
            // a texture of an earlier launch, then a plain colour before its thumbnail has decoded: the plain colour shows
            var current = (ColorPickerIndividualColorView)app.Device.FindView("colorPickerMainCurrentColorView");
            // The current-colour view sits three levels below the ColorPickerView.
            var picker = (ColorPickerView)current.Parent.Parent.Parent;
            string hash = System.Guid.NewGuid().ToString("N");
            // A fresh hash gets an 88 by 88 blue thumbnail on disk, so the texture colour below
            // has a thumbnail to decode.
            AppRun.Png(ColorPickerSettings.GetThumbnailPath(hash), 88, 88, Color.Blue);
            // Both assignments run back to back on the main looper, so the green one arrives
            // before the blue thumbnail can show; after the wait the centre must still be green.
            new Handler(Looper.MainLooper).Post(() =>
            {
                picker.Color = new SelectedColor { Color = new DigitalRubyShared.Color(255, 255, 255, 255), CustomFileName = hash };
                picker.Color = new SelectedColor { Color = new DigitalRubyShared.Color(0, 255, 0, 255) };
            });
            app.Run("wait 100");
            Bitmap shown = Bitmap.CreateBitmap(current.Width, current.Height, Bitmap.Config.Argb8888);
            current.Draw(new Canvas(shown));
            Assert.Equal(unchecked((int)0xFF00FF00), shown.GetPixel(current.Width / 2, current.Height / 2));
            // Import leaves the app through an intent; the next run answers it with the photo and
            // presses the crop view's OK.
            Assert.Contains("intent sent outside", app.Run("click colorPickerMainImportButton"));
            app.Run("pick " + photo, "wait 300", "click modalContentOkButton", "wait 300"); // the crop view's OK
            // Exactly one full-size image is stored for the imported photo.
            Assert.Single(Directory.GetFiles(app.DataFolder, "*_full.img", SearchOption.AllDirectories));
            app.Run("click modalContentOkButton", "wait 100", "click modalContentOkButton", "wait 200");
            Assert.NotNull(Settings.Instance.BrushFillColor.CustomFileName);
            app.Run(ToolUi.Drag(100, 200, 200, 200, 300, 200));
            // The photo is plain blue, so the stroke through (200, 200) is blue.
            Assert.Equal(unchecked((int)0xFF0000FF), pv.DrawView.Bitmap.GetPixel(200, 200));
        }

        [Fact]
        public void CancelsAndAWrongHexLeaveTheColourAsItWas()
        {
            var app = Launch();
            // Swatch 3 is red, so the brush colour is 0xFFFF0000 before the cancelled choices.
            ToolUi.Choose(app, "Pencil", "FillColor", 3);
            // Cancel on the settings leaves them
            ToolUi.Choose(app, "Eraser", null, 0, false);
            ToolUi.Choose(app, "Pencil", "FillColor", 5, false);
            Assert.Equal(DrawTool.Brush, Settings.Instance.CurrentTool);
            Assert.Equal(0xFFFF0000u, Argb(Settings.Instance.BrushFillColor));
            // a hex that is no colour is ignored by the wheel
            app.Run("click BrushButton", "wait 100");
            ToolUi.Tap(app, "FillColor", 0);
            // 12XY is not valid hex, so the OK leaves the current colour red.
            app.Run("click colorPickerMainWheelButton", "wait 200", "text ColorPickerWheelViewRGBEditText 12XY", "click modalContentOkButton", "wait 100");
            Assert.Equal(0xFFFF0000u, Argb(((ColorPickerIndividualColorView)app.Device.FindView("colorPickerMainCurrentColorView")).Color));
            // a cancelled photo pick imports nothing
            app.Run("click colorPickerMainImportButton", "cancel", "wait 300");
            Assert.Empty(Directory.GetFiles(app.DataFolder, "*_full.img", SearchOption.AllDirectories));
            Assert.Equal(0xFFFF0000u, Argb(((ColorPickerIndividualColorView)app.Device.FindView("colorPickerMainCurrentColorView")).Color));
        }
    }
}
