/*
 * Checks the basic drawing tools by laying strokes with app.Stroke, choosing a tool through
 * ToolUi.Choose, replaying touches and reading the draw layer with DrawPixel, where 0 means fully
 * clear. Each test builds its own AppRun, so the layer starts empty. The last test uses
 * AndroidDrawCanvas directly over a bitmap.
 */
using Android.Graphics;
using com.digitalruby.youdoodle;
using DigitalRubyShared.YouDoodle;
using Xunit;

namespace YouDoodle.Tests.Jobs
{
    /// <summary>Brush, eraser, eye dropper, flood fill, recolor, blur and smudge on the draw layer (J15-J21).</summary>
    public class ToolTests1
    {
        /// <summary>
        /// Index 3 is red and index 5 is blue in that order.
        /// </summary>
        private const int Red = 3, Blue = 5; // swatches of a tool's colour strip: custom, white, black, red, green, blue...

        [Fact]
        public void BrushStrokePaintsTheColour()
        {
            var app = new AppRun();
            app.Stroke(100, Red);
            // The stroke runs along y = 100; 20 px below it the layer is still clear.
            Assert.Equal(unchecked((int)0xFFFF0000), app.DrawPixel(120, 100));
            Assert.Equal(0, app.DrawPixel(120, 120));
        }

        [Fact]
        public void EraserClearsWhereItIsDragged()
        {
            var app = new AppRun();
            app.Stroke(100, Red);
            ToolUi.Choose(app, "Eraser");
            // A vertical drag at x = 130 crosses the stroke, while x = 100 is off the drag and
            // stays red.
            app.Run(ToolUi.Drag(130, 20, 130, 150, 130, 250));
            Assert.Equal(0, Color.GetAlphaComponent(app.DrawPixel(130, 100)));
            Assert.Equal(unchecked((int)0xFFFF0000), app.DrawPixel(100, 100));
        }

        [Fact]
        public void EyeDropperTakesTheColourUnderTheFinger()
        {
            var app = new AppRun();
            app.Stroke(100, Blue);
            ToolUi.Choose(app, "Pencil", "FillColor", Red);
            ToolUi.Choose(app, "Eyedropper");
            // A tap on the blue stroke replaces the red brush colour and also sets the flood-fill
            // colour.
            app.Run("touch down 120 100", "touch up 120 100", "wait 400");
            Assert.Equal(0xFF0000FF, (uint)Settings.Instance.BrushFillColor.Color.ARGB);
            Assert.Equal(0xFF0000FF, (uint)Settings.Instance.FloodFillColor.Color.ARGB);
        }

        [Fact]
        public void FloodFillFillsTheTouchedRegionOnly()
        {
            var app = new AppRun();
            ToolUi.Choose(app, "Pencil", "FillColor", Red);
            // A red line along y = 300 across the whole width (0 to 767) splits the layer into an
            // upper and a lower region.
            app.Run(ToolUi.Drag(300, 300, 0, 300, 2, 300, 400, 300, 765, 300, 767, 300));
            ToolUi.Choose(app, "Fill", "colorPicker", Blue);
            // A tap at (300, 100) fills the upper region only: (5, 5) turns blue, the line stays
            // red and (300, 500) below it stays clear.
            string shown = app.Run("touch down 300 100", "touch up 300 100", "wait 400");
            Assert.Equal(unchecked((int)0xFF0000FF), app.DrawPixel(300, 100));
            Assert.Equal(unchecked((int)0xFF0000FF), app.DrawPixel(5, 5));
            Assert.Equal(unchecked((int)0xFFFF0000), app.DrawPixel(300, 300));
            Assert.Equal(0, app.DrawPixel(300, 500));
            Assert.DoesNotContain("dialog", shown);
        }

        [Fact]
        public void RecolorGivesTheStrokeTheNewHue()
        {
            var app = new AppRun();
            app.Stroke(100, Red);
            ToolUi.Choose(app, "Recolor", "colorPicker", Blue);
            app.Run(ToolUi.Drag(20, 100, 120, 100, 220, 100));
            int c = app.DrawPixel(120, 100);
            // Only the hue is checked, with the pixel printed as hex if it fails.
            Assert.True(Color.GetBlueComponent(c) > 200 && Color.GetRedComponent(c) < 50, c.ToString("X8"));
            Assert.Equal(0, app.DrawPixel(120, 130));
        }

        [Fact]
        public void BlurSoftensTheStrokeEdgesWhereDragged()
        {
            var app = new AppRun();
            app.Stroke(100, Red);
            ToolUi.Choose(app, "Blur");
            app.Run(ToolUi.Drag(130, 20, 130, 150, 130, 250));
            // RGB is averaged with the clear pixels beside the stroke (alpha is kept), along the drag only
            Assert.True(Color.GetRedComponent(app.DrawPixel(130, 104)) < 200, app.DrawPixel(130, 104).ToString("X8"));
            Assert.Equal(unchecked((int)0xFFFF0000), app.DrawPixel(100, 104));
            // Alpha is kept, so a clear pixel beside the stroke stays 0.
            Assert.Equal(0, app.DrawPixel(130, 130));
        }

        [Fact]
        public void SmudgeDragsColourAlong()
        {
            var app = new AppRun();
            app.Stroke(100, Red);
            // A blue stroke at y = 108 overlaps the red one at y = 100, so dragging down carries
            // red into the blue at y = 110.
            app.Stroke(108, Blue);
            ToolUi.Choose(app, "Smudge");
            app.Run(ToolUi.Drag(130, 40, 130, 150, 130, 250));
            int c = app.DrawPixel(130, 110);
            Assert.True(Color.GetRedComponent(c) > 0, c.ToString("X8"));
            // x = 100 is off the smudge drag and stays blue.
            Assert.Equal(unchecked((int)0xFF0000FF), app.DrawPixel(100, 110));
        }

        [Fact]
        public void TapsAndAnEmptyLayerGiveTheToolsOwnAnswers()
        {
            var app = new AppRun();
            // a brush tap is a dot of the brush width
            ToolUi.Choose(app, "Pencil", "FillColor", Red);
            // A tap paints a dot, red at its centre and clear 10 px below.
            app.Run("touch down 50 50", "touch up 50 50", "wait 400");
            Assert.Equal(unchecked((int)0xFFFF0000), app.DrawPixel(50, 50));
            Assert.Equal(0, app.DrawPixel(50, 60));
            // the eye dropper over a bare foreground takes the background's white
            ToolUi.Choose(app, "Eyedropper");
            // (400, 400) has no paint, so the dropper reads the white background.
            app.Run("touch down 400 400", "touch up 400 400", "wait 400");
            Assert.Equal(0xFFFFFFFF, (uint)Settings.Instance.BrushFillColor.Color.ARGB);
            // on an empty layer and along its edge the other tools change nothing
            app.Run("click UndoButton", "wait 300");
            foreach (string tool in new[] { "Eraser", "Recolor", "Blur", "Smudge" })
            {
                ToolUi.Choose(app, tool);
                // Each drag runs along the layer's left edge at x = 1.
                Assert.DoesNotContain("crash", app.Run(ToolUi.Drag(1, 1, 1, 200, 1, 400)));
            }
            Assert.Equal(0, app.DrawPixel(1, 200));
            Assert.Equal(0, app.DrawPixel(50, 50));
            // flood fill of an empty layer fills it all and warns that the tools work on the foreground
            ToolUi.Choose(app, "Fill", "colorPicker", Blue);
            string shown = app.Run("touch down 300 100", "touch up 300 100", "wait 400");
            // Filling an empty layer shows this warning and paints the whole layer blue.
            Assert.Contains("The draw tools work on the foreground only.", shown);
            Assert.Equal(unchecked((int)0xFF0000FF), app.DrawPixel(50, 50));
            // an alert may go without a title
            app.Project.DrawManager.UI.ShowAlert(UIText.None, UIText.DrawToolsWorkOnTheForegroundOnly);
            Assert.Contains("The draw tools work on the foreground only.", app.Run("wait 100"));
        }

        [Fact]
        public void ADrawCanvasOverAPlatformCanvasDrawsIntoItWithinItsBounds()
        {
            Bitmap bitmap = Bitmap.CreateBitmap(40, 30, Bitmap.Config.Argb8888);
            AndroidDrawCanvas canvas = new AndroidDrawCanvas(new Canvas(bitmap));
            float right = 0.0f;
            // RectChanged reports the changed rectangle; right keeps its right edge.
            canvas.RectChanged += (c, x, y, w, h) => right = x + w;
            // The circle at x = 35 with radius 10 would reach x = 45, but the reported edge is
            // clipped to the bitmap's 40 px width.
            canvas.AddCircle(35.0f, 15.0f, 10.0f, DigitalRubyShared.LineDrawMode.Fill, true);
            Assert.Equal(255, Color.GetAlphaComponent(bitmap.GetPixel(35, 15)));
            Assert.Equal(40.0f, right);
        }
    }
}
