/*
 * Drives the later tools as a user would and checks what they leave on the draw layer, the undo
 * stack, the overlay views and the clipboard file. Each test gets its own AppRun from the field,
 * since xUnit makes a new class instance for every test. Tool reads the draw manager's current
 * tool after a choice, and Painted counts pixels with any alpha in a rectangle. The scissors tests
 * draw a closed loop to raise the option menu, then answer it with "option n" and read the result
 * from the clipboard file and the layer.
 */
using System;
using System.IO;
using System.Linq;
using Android.Graphics;
using com.digitalruby.youdoodle;
using DigitalRubyShared.YouDoodle;
using Xunit;

namespace YouDoodle.Tests.Jobs
{
    /// <summary>Issue 8, J22-J28: calligraphy pen, shape brush, air brush, spray paint, chalk, clone stamp and scissors, each
    /// chosen as a user does (BrushButton, the tool's button, OK) and used with touches on the project view. A drag must go
    /// farther than the pan threshold (0.25 in = 85 px of the drawing here) before the tool sees it.</summary>
    public class ToolTests2
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so no test sees another's drawing.
        /// </summary>
        private readonly AppRun app = new AppRun();

        private AndroidProjectView Project => app.Project;

        private BaseDrawTool Tool => Project.DrawManager.DrawTool;

        private string Choose(string toolButton) => ToolUi.Choose(app, toolButton);

        private string Drag(params int[] xy) => app.Run(ToolUi.Drag(xy));

        private int Alpha(int x, int y) => Color.GetAlphaComponent(app.DrawPixel(x, y));

        /// <summary>Pixels of the draw layer with some alpha in [x0, x1) x [y0, y1).</summary>
        private int Painted(int x0 = 0, int y0 = 0, int x1 = 768, int y1 = 1024)
        {
            // GetPixels fills row by row with stride x1 - x0; the defaults read the whole 768 by
            // 1024 layer, and Painted(90, 90, 410, 260) reads 320 by 170 = 54400 pixels.
            int[] pixels = new int[(x1 - x0) * (y1 - y0)];
            Project.DrawView.Bitmap.GetPixels(pixels, 0, x1 - x0, x0, y0, x1 - x0, y1 - y0);
            return pixels.Count(p => Color.GetAlphaComponent(p) > 0);
        }

        /// <summary>
        /// The clipboard image lives in the external folder under the run's data folder; the
        /// scissors tests check for it and delete it.
        /// </summary>
        private string ClipboardFile => System.IO.Path.Combine(app.DataFolder, "external", "com.digitalruby.youdoodle", "you_doodle_clipboard_image.png");

        [Fact]
        public void CalligraphyPenDrawsItsStrokeInItsColourAsOneUndoStep()
        {
            Choose("CalligraphyPen");
            Assert.IsType<CalligraphyPenDrawTool>(Tool);
            Drag(100, 100, 200, 150, 300, 200, 400, 250);

            Assert.True(Painted(90, 90, 410, 260) > 100);
            // Equal counts mean nothing was painted outside the box around the drag.
            Assert.Equal(Painted(90, 90, 410, 260), Painted());
            // The drag goes from (100, 100) to (400, 250), so y = 100 + (x - 100) / 2 follows it;
            // the most opaque pixel there must carry the pen's RGB.
            int strongest = Enumerable.Range(100, 200).Select(x => Project.DrawView.Bitmap.GetPixel(x, 100 + (x - 100) / 2)).OrderBy(Color.GetAlphaComponent).Last();
            DigitalRubyShared.Color pen = Settings.Instance.CalligraphyPenFillColor.Color;
            Assert.Equal(new[] { pen.Red, pen.Green, pen.Blue }.Select(c => (int)c), new[] { Color.GetRedComponent(strongest), Color.GetGreenComponent(strongest), Color.GetBlueComponent(strongest) });

            // A single undo clears the whole stroke.
            app.Run("click UndoButton", "wait 500");
            Assert.Equal(0, Painted());
        }

        [Fact]
        public void ShapeBrushStampsItsBlenderMaskAlongTheDrag()
        {
            Choose("ShapePencil");
            ShapeBrushDrawTool brush = Assert.IsType<ShapeBrushDrawTool>(Tool);
            Assert.NotNull(brush.Mask);
            Drag(100, 600, 250, 600, 400, 600);

            // the Blender placeholders are opaque squares: a band as tall as the width, square at its start
            int h = (int)brush.Width / 2;
            Assert.True(Alpha(250, 600 - h + 1) > 0 && Alpha(250, 600 + h - 2) > 0);
            Assert.Equal(0, Alpha(250, 600 - h - 2) + Alpha(250, 600 + h + 1));
            // A pixel near the top-left corner of the first stamp is painted, so the stamp is
            // square rather than round.
            Assert.True(Alpha(100 - h + 4, 600 - h + 2) > 0);
            Assert.True(Project.CanUndo);
        }

        [Fact]
        public void AirBrushPaintsASoftStrokeAndATapStampsWhereTapped()
        {
            Choose("AirBrush");
            BaseDrawTool air = Assert.IsType<AirBrushDrawTool>(Tool);
            int h = (int)air.Width / 2;
            Drag(100, 300, 250, 300, 400, 300);
            // Alpha falls from the centre to half the radius and is zero just past the brush edge.
            Assert.True(Alpha(250, 300) > Alpha(250, 300 + h / 2) && Alpha(250, 300 + h / 2) > 0);
            Assert.Equal(0, Alpha(250, 300 + h + 2));

            app.Run("touch down 300 700", "touch up 300 700", "wait 400");
            Assert.True(Alpha(300, 700) > 0);
            Assert.Equal(0, Alpha(300 + h + 2, 700));
        }

        [Theory]
        [InlineData("SprayPaint", 3, 0xFF0000)] // swatches of the colour strip: 3 red, 5 blue
        [InlineData("Chalk", 5, 0x0000FF)]
        public void SprayPaintAndChalkScatterDropletsInsideTheBrushAlongTheDrag(string toolButton, int swatch, int rgb)
        {
            // The colour strip's id is the tool name plus ColorPicker, so each tool sets its own
            // colour.
            ToolUi.Choose(app, toolButton, toolButton + "ColorPicker", swatch);
            SprayPaintDrawTool spray = Assert.IsAssignableFrom<SprayPaintDrawTool>(Tool);
            // IsAssignableFrom also accepts subclasses, so the exact class name is checked as
            // well.
            Assert.Equal(toolButton + "DrawTool", spray.GetType().Name);
            Drag(100, 400, 250, 400, 400, 400);

            // reach is half the width plus the largest droplet radius, rounded up, plus 1; e.g.
            // width 20 and RadiusRange.Y 3 give ceil(13) + 1 = 14.
            int reach = (int)Math.Ceiling((spray.Width / 2) + spray.RadiusRange.Y) + 1;
            int inBand = Painted(100 - reach, 400 - reach, 400 + reach, 400 + reach);
            Assert.Equal(inBand, Painted());
            // At least 100 pixels are painted, but no more than (300 + reach) * reach, under half
            // the band's area, so droplets leave gaps.
            Assert.InRange(inBand, 100, (300 + reach) * reach);
            // a lone droplet has the tool's opacity
            int lone = (int)Math.Round(spray.Opacity * 255);
            // Some pixel must have alpha within 1 of Opacity * 255, e.g. 128 for an opacity of
            // 0.5.
            Assert.Contains(Enumerable.Range(100, 300).SelectMany(x => Enumerable.Range(400 - reach, 2 * reach).Select(y => Alpha(x, y))), a => Math.Abs(a - lone) <= 1);
            // in the colour chosen in the tool's own options, not the other tool's
            int strongest = Enumerable.Range(100, 300).Select(x => Project.DrawView.Bitmap.GetPixel(x, 400)).OrderBy(Color.GetAlphaComponent).Last();
            // Alpha is masked off; only RGB must match the theory's colour.
            Assert.Equal(rgb, strongest & 0xFFFFFF);
        }

        [Fact]
        public void CloneStampPaintsACopyOfTheSourceSetByALongPress()
        {
            Choose("Pencil");
            Drag(50, 100, 150, 100, 250, 100, 350, 100);
            Choose("CloneStamp");
            // Holding 600 ms before lifting is the long press that sets the source, shown by the
            // toast and a CircleView.
            string shown = app.Run("touch down 200 100", "wait 600", "touch up 200 100", "wait 100");
            Assert.Contains("toast: " + Project.Resources.GetString(Resource.String.Text_CloneStampReady), shown);
            Assert.Contains("CircleView", app.Run("views"));

            // The drag starts 200 px below the source, so x from 220 to 290 on y = 300 must copy
            // the stroke at y = 100 within 8 alpha.
            Drag(200, 300, 300, 300, 350, 300);
            for (int x = 220; x < 290; x += 7)
            {
                for (int dy = -8; dy <= 8; dy += 2)
                {
                    Assert.InRange(Alpha(x, 300 + dy) - Alpha(x, 100 + dy), -8, 8);
                }
            }
            Assert.True(Alpha(250, 100) > 0 && Alpha(250, 300) > 0);
        }

        [Fact]
        public void ScissorsCutTheSelectionToTheClipboardAndPasteItBackAsAnOverlay()
        {
            Choose("Pencil");
            Drag(50, 100, 150, 100, 250, 100, 350, 100);
            Choose("Scissors");
            // A closed loop round x 80 to 180 and y 80 to 120 selects part of the stroke and opens
            // the option menu.
            string menu = Drag(80, 80, 180, 80, 180, 120, 80, 120, 80, 80);
            Assert.Contains("option 1: Cut", menu);
            Assert.Contains("option 4: Save", menu);
            // x = 250 lies outside the selection; its alpha must survive the cut.
            int outside = Alpha(250, 100);

            Assert.Contains("clipboard: You Doodle: file:" + ClipboardFile, app.Run("option 1", "wait 200"));
            // Cut clears the selected part of the stroke and writes it to the clipboard file.
            Assert.Equal(0, Painted(100, 80, 175, 120));
            Assert.Equal(outside, Alpha(250, 100));
            Bitmap clip = BitmapFactory.DecodeFile(ClipboardFile);
            // The clip is about the selection's 100 px width.
            Assert.InRange(clip.Width, 100, 110);
            Assert.True(Color.GetAlphaComponent(clip.GetPixel(60, 22)) > 0);

            // A second selection lets Paste (option 3) open the crop view; OK turns it into a
            // movable overlay and Done draws it onto the layer.
            Drag(300, 500, 400, 500, 400, 600, 300, 600);
            Assert.Contains("CropView", app.Run("option 3", "wait 200", "views"));
            app.Run("click modalContentOkButton", "wait 300");
            Assert.Contains("RotateScaleMoveView", app.Run("views"));
            app.Run("click NavigationBarSelectDoneButton", "wait 300");
            Assert.True(Painted(200, 400, 600, 600) > 1000);
        }

        [Fact]
        public void ScissorsCopyKeepsTheDrawingAndSaveSharesTheSelection()
        {
            Choose("Pencil");
            Drag(50, 100, 150, 100, 250, 100, 350, 100);
            int before = Painted();
            Choose("Scissors");
            Drag(80, 80, 180, 80, 180, 120, 80, 120, 80, 80);
            app.Run("option 2", "wait 200");
            Assert.True(File.Exists(ClipboardFile));
            // Copy writes the clipboard file but leaves the drawing as it was.
            Assert.Equal(before, Painted());

            // The file is removed first, so its absence after Save shows Save shared without
            // writing the clipboard.
            File.Delete(ClipboardFile);
            Drag(80, 80, 180, 80, 180, 120, 80, 120, 80, 80);
            string shown = app.Run("option 4", "wait 200");
            Assert.Contains("intent sent outside: android.intent.action.CHOOSER", shown);
            Assert.Contains("type=image/png", shown);
            Assert.False(File.Exists(ClipboardFile));
            Assert.Equal(before, Painted());

            // the app's external folder removed meanwhile: Copy shows the error, closes its progress and leaves the clipboard
            Directory.Delete(System.IO.Path.GetDirectoryName(ClipboardFile), true);
            // back closes what Save left open before the next selection.
            app.Run("back");
            Drag(80, 80, 180, 80, 180, 120, 80, 120, 80, 80);
            shown = app.Run("option 2", "wait 200");
            Assert.Contains("progress closed", shown);
            Assert.Contains("dialog: Error", shown);
            Assert.DoesNotContain("clipboard:", shown);
            Assert.DoesNotContain("crash", shown);
        }

        [Fact]
        public void ToolsGiveTheirOwnAnswerToHarmlessMistakes()
        {
            // clone stamp dragged before a long press has set its source: nothing is copied, no undo step
            Choose("CloneStamp");
            Drag(200, 300, 300, 300, 350, 300);
            Assert.Equal(0, Painted());
            Assert.False(Project.CanUndo);

            // calligraphy pen tapped: it draws on drags only
            Choose("CalligraphyPen");
            app.Run("touch down 300 300", "touch up 300 300", "wait 400");
            Assert.Equal(0, Painted());
            Assert.False(Project.CanUndo);

            // scissors menu dismissed: the selection is neither cut nor copied
            Choose("Scissors");
            Drag(80, 80, 180, 80, 180, 120, 80, 120, 80, 80);
            app.Run("back", "wait 200");
            // After back dismisses the menu, an option finds no dialog to answer.
            Assert.Equal("no dialog is shown", app.Run("option 1").Trim());
            Assert.False(File.Exists(ClipboardFile));

            // scissors Paste with nothing on the clipboard: nothing is placed
            Drag(80, 80, 180, 80, 180, 120, 80, 120, 80, 80);
            string pasted = app.Run("option 3", "wait 200", "views");
            Assert.DoesNotContain("crash", pasted);
            Assert.DoesNotContain("RotateScaleMoveView", pasted);
        }
    }
}
