using System;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.digitalruby.youdoodle;
using Xunit;

namespace YouDoodle.Tests.Jobs
{
    /// <summary>The tools options (ToolsButton): insert text, crop/rotate/flip, resize.</summary>
    public class EditTests
    {
        [Fact]
        public void TextWithItsOptionsIsPlacedAndDrawnIn()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Project;
            // Font item 1 is checked below as Settings.TextFontIndex 1.
            app.Run("click ToolsButton", "click insertTextButton", "text TextEntry Hello", "item FontName 1", "click ButtonAlignLeftBefore", "click modalContentOkButton", "wait 100");
            // a tap on the placed text reopens its options: a black fill is applied to it
            app.Run("touch down 384 518", "touch up 384 518", "wait 400", "touch TextFillColorPicker down 420 70", "touch TextFillColorPicker up 420 70", "wait 400", "click modalContentOkButton");
            app.Run("click NavigationBarSelectDoneButton");
            int[] px = AppRun.Pixels(pv.DrawView.Bitmap);
            // Opaque black 0xFF000000 does not fit in an int without unchecked.
            var black = Enumerable.Range(0, px.Length).Where(i => px[i] == unchecked((int)0xFF000000)).ToList();
            // This is a range, not an exact count, so the test does not depend on exactly how the
            // glyphs rasterize.
            Assert.InRange(black.Count, 300, 20000);
            // left aligned in its box, not centred on the tap (x = 384)
            Assert.InRange(black.Max(i => i % 768), 200, 330);
            Assert.Equal(1, DigitalRubyShared.YouDoodle.Settings.Instance.TextFontIndex);
        }

        /// <summary>Two texts in one insert session, both placed in the middle (540, 888 of ScrollViewContainer), World on top;
        /// returns the texts of the placed items from the bottom up.</summary>
        private static Func<string> TwoTexts(AppRun app)
        {
            app.Run("click ToolsButton", "click insertTextButton", "text TextEntry Hello", "click modalContentOkButton", "wait 100", "click NavigationBarSelectAddButton", "text TextEntry World", "click modalContentOkButton", "wait 100");
            ViewGroup container = (ViewGroup)app.Device.FindView("ScrollViewContainer");
            // Children that are not placed text items give null and are dropped. The order is the
            // child order, bottom to top.
            return () => string.Join(",", Enumerable.Range(0, container.ChildCount).Select(i => ((container.GetChildAt(i) as RotateScaleMoveView)?.ContentView as CustomTextView)?.Text).Where(t => t != null));
        }

        [Fact]
        public void MoveUpLeavesTheTopTextOnTop()
        {
            AppRun app = new AppRun();
            Func<string> texts = TwoTexts(app);
            // World's more menu (its top right icon), Move Up: World stays above Hello; its text options, opened by the same tap, are cancelled
            app.Run("touch ScrollViewContainer down 729 699", "touch ScrollViewContainer up 729 699", "wait 400", "option 1", "click modalContentCancelButton");
            Assert.Equal("Hello,World", texts());
        }

        [Fact]
        public void ATextReopensWithItsOwnText()
        {
            AppRun app = new AppRun();
            Func<string> texts = TwoTexts(app);
            // World dragged down off Hello; a tap on Hello (which brings it to the front) shows Hello in the edit box, and Hello stays
            // after the box loses focus
            app.Run("touch ScrollViewContainer down 540 888", "wait 20", "touch ScrollViewContainer move 540 1000", "wait 20", "touch ScrollViewContainer move 540 1200", "wait 20", "touch ScrollViewContainer up 540 1200", "wait 400");
            // The tap at y 700 hits Hello where World used to cover it.
            app.Run("touch ScrollViewContainer down 540 700", "touch ScrollViewContainer up 540 700", "wait 400");
            Assert.Equal("Hello", ((EditText)app.Device.FindView("TextEntry")).Text);
            app.Run("click TextPreview", "touch TextPreview down 500 300", "touch TextPreview up 500 300", "click modalContentOkButton");
            Assert.Equal("World,Hello", texts());
        }

        [Fact]
        public void JustifiedTextRunsEachWrappedLineToTheRightEdge()
        {
            AppRun app = new AppRun();
            // At 20 pixels the eight words cannot fit on one 200 pixel line, so the text wraps.
            CustomTextView view = new CustomTextView(app.Device.Activity) { Text = "aaaa bbbb cccc dddd eeee ffff gggg hhhh", TextSizePx = 20.0f };
            view.TextAlignment = DigitalRubyShared.YouDoodle.TextAlignment.Justify;
            view.Layout(0, 0, 200, 100);
            Bitmap b = Bitmap.CreateBitmap(200, 100, Bitmap.Config.Argb8888);
            view.Draw(new Canvas(b));
            int[] px = AppRun.Pixels(b);
            // The index of the first inked pixel, divided by the width of 200, is the top row of
            // the text.
            int top = Enumerable.Range(0, px.Length).First(i => px[i] != 0) / 200;
            // This looks only at the 10 rows from the top, the first wrapped line. Its rightmost
            // ink must reach within 15 pixels of the edge.
            int right = Enumerable.Range(0, 200 * 10).Where(i => px[(top * 200) + i] != 0).Max(i => i % 200);
            Assert.InRange(right, 185, 199);
        }

        [Fact]
        public void CropRotatesAndCutsTheCanvas()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Stroke(500);
            // turned a quarter (1024x768, the row y = 500 becomes the column x = 523), then cut to the middle square (x from 128)
            app.Run("click ToolsButton", "click cropButton", "wait 600", "click CropRotateButton", "click CropAspectRatioButton", "option 12", "click modalContentOkButton", "button 1");
            Bitmap fg = pv.DrawView.Bitmap;
            Assert.Equal(768, fg.Height);
            // The width is a range to allow a pixel or two of rounding in the cut.
            Assert.InRange(fg.Width, 766, 768);
            // Column 523 less the 128 cut off is 395. The stroke's x 95..159 become rows 95..159,
            // so y 120 is on it and y 300 is not.
            Assert.Equal(LayerTests.Red, fg.GetPixel(395, 120));
            Assert.Equal(0, fg.GetPixel(360, 120));
            Assert.Equal(0, fg.GetPixel(395, 300));
        }

        [Fact]
        public void ResizeScalesTheCanvas()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Stroke();
            app.Run("click ToolsButton", "click resizeButton", "text layout_resize_dialog_width_box 384", "text layout_resize_dialog_height_box 512", "button 1", "button 1");
            Bitmap fg = pv.DrawView.Bitmap;
            Assert.Equal((384, 512), (fg.Width, fg.Height));
            // Halving 768x1024 moves the stroke at (100,100) to (50,50).
            Assert.Equal(LayerTests.Red, fg.GetPixel(50, 50));
        }

        [Fact]
        public void HarmlessMistakesGetTheCodesOwnAnswers()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Stroke();
            int painted = AppRun.Pixels(pv.DrawView.Bitmap).Count(c => c != 0);
            // text options cancelled: nothing is placed, Done draws nothing
            app.Run("click ToolsButton", "click insertTextButton", "click modalContentCancelButton");
            Assert.DoesNotContain("RotateScaleMoveView", app.Run("views"));
            app.Run("click NavigationBarSelectDoneButton");
            // a crop that changes nothing is not done; a width below the minimum is not offered for resizing
            Assert.DoesNotContain("Loading", app.Run("click ToolsButton", "click cropButton", "click modalContentOkButton", "button 1"));
            // No "cannot be undone" warning means the resize was never offered.
            Assert.DoesNotContain("cannot be undone", app.Run("click ToolsButton", "click resizeButton", "text layout_resize_dialog_width_box 5", "button 1"));
            Bitmap fg = pv.DrawView.Bitmap;
            Assert.Equal((768, 1024), (fg.Width, fg.Height));
            // The canvas size and the painted pixel count must be exactly as they were before
            // these steps.
            Assert.Equal(painted, AppRun.Pixels(fg).Count(c => c != 0));
        }
    }
}
