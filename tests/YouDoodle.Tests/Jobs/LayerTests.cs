/*
 * Drives the layer menu through AppRun scripts, mostly on a project with one red stroke from
 * app.Stroke. Each test checks pixels in the draw layer and in layer 0, the background. Merges and
 * swaps go through a confirm where button 1 accepts and button 2 declines. Inserting an image
 * opens a bar: its Done draws the image in and its Cancel drops it.
 */
using System.Linq;
using Android.Graphics;
using com.digitalruby.youdoodle;
using Xunit;

namespace YouDoodle.Tests.Jobs
{
    /// <summary>The layer options (LayersButton): insert an image, merge, mask, change background, preview and swap.</summary>
    public class LayerTests
    {
        /// <summary>
        /// Colours as signed ARGB ints, the form GetPixel returns: White is 0xFFFFFFFF, which reads
        /// as -1.
        /// </summary>
        public const int Red = unchecked((int)0xFFFF0000), White = -1, Blue = unchecked((int)0xFF0000FF);

        /// <summary>
        /// Fails the test unless the background layer is an image layer, then returns that layer's
        /// bitmap.
        /// </summary>
        private static Bitmap Background(AndroidProjectView pv) => Assert.IsType<AndroidImageLayer>(pv.Layers[0]).Bitmap;

        [Fact]
        public void InsertedImageIsMovedAndDrawnInOnDoneAndDroppedOnCancel()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Project;
            app.Run("click LayersButton", "click addLayerView", "pick " + app.Photo("red.png", 200, 200, Color.Red), "click modalContentOkButton");
            // The inserted image is dragged 100 px to the right in small steps, so on Done red
            // lands at x = 600 and x = 200 stays transparent.
            app.Run("touch down 384 518", "wait 20", "touch move 404 518", "wait 20", "touch move 444 518", "wait 20", "touch move 484 518", "touch up 484 518", "wait 400");
            app.Run("click NavigationBarSelectDoneButton");
            Bitmap fg = pv.DrawView.Bitmap;
            Assert.Equal(Red, fg.GetPixel(600, 518));
            Assert.Equal(0, fg.GetPixel(200, 518));
            // A height of 0 shows the insert bar has closed after Done.
            Assert.Equal(0, app.Device.FindView("NavigationBar").Height);

            // A second image, this time cancelled: the red drawn in before stays and no movable
            // image view is left.
            app.Run("click LayersButton", "click addLayerView", "pick " + app.Photo("blue.png", 200, 200, Color.Blue), "click modalContentOkButton", "click NavigationBarSelectCancelButton");
            Assert.Equal(Red, fg.GetPixel(384, 518));
            Assert.Equal(0, fg.GetPixel(200, 518));
            Assert.DoesNotContain("RotateScaleMoveView", app.Run("views"));
        }

        [Fact]
        public void MergeToForegroundPutsTheWholePictureInTheDrawLayer()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Stroke();
            app.Run("click LayersButton", "click mergeUpView", "button 1");
            // After merging up, layer 0 is a plain colour layer and the draw layer carries both
            // the white background and the stroke.
            Assert.IsType<AndroidColorLayer>(pv.Layers[0]);
            Assert.Equal(White, pv.DrawView.Bitmap.GetPixel(10, 10));
            Assert.Equal(Red, pv.DrawView.Bitmap.GetPixel(100, 100));
        }

        [Fact]
        public void MergeToBackgroundPutsTheWholePictureInTheImageLayer()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Stroke();
            app.Run("click LayersButton", "click mergeDownView", "button 1");
            Assert.Equal(White, Background(pv).GetPixel(10, 10));
            Assert.Equal(Red, Background(pv).GetPixel(100, 100));
            // Merging down leaves the draw layer empty where the stroke was.
            Assert.Equal(0, pv.DrawView.Bitmap.GetPixel(100, 100));
        }

        [Fact]
        public void MaskToForegroundFillsTheDrawingWithTheBackground()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Stroke();
            // Mask up asks for no confirm: stroked pixels take the background's white and
            // unstroked ones stay transparent.
            app.Run("click LayersButton", "click maskUpView");
            Assert.Equal(White, pv.DrawView.Bitmap.GetPixel(100, 100));
            Assert.Equal(0, pv.DrawView.Bitmap.GetPixel(10, 10));
        }

        [Fact]
        public void ChangeBackgroundPutsThePickedPhotoOrColourBehindTheDrawing()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Stroke();
            app.Run("click LayersButton", "click changeBackgroundView", "button 1", "pick " + app.Photo("blue.png", 200, 200, Color.Blue), "click modalContentOkButton");
            Assert.Equal(768, Background(pv).Width);
            // The 200x200 photo is stretched to the 768 px wide canvas, so blue reaches (700,
            // 1000).
            Assert.Equal(Blue, Background(pv).GetPixel(700, 1000));
            Assert.Equal(Red, pv.DrawView.Bitmap.GetPixel(100, 100));
            // or a solid colour (the app's own picker, offered in the chooser; red by default)
            app.Run("click LayersButton", "click changeBackgroundView", "button 1", "choose 0", "click DonateButton");
            // The solid colour choice makes layer 0 a colour layer, filled with the picker's
            // default red.
            Assert.IsType<AndroidColorLayer>(pv.Layers[0]);
            Assert.Equal(Red, pv.GetBitmap().GetPixel(700, 1000));
        }

        [Fact]
        public void PreviewShowsTheLayersAndSwapExchangesThem()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Stroke();
            app.Run("click LayersButton", "click previewView");
            Bitmap result = ((Android.Graphics.Drawables.BitmapDrawable)((Android.Widget.ImageView)app.Device.FindView("imageViewResult")).Drawable).Bitmap;
            Assert.Equal(White, result.GetPixel(1, 1));
            // The preview is the 768x1024 picture at two thirds: 768 * 2/3 = 512 and 1024 * 2/3 =
            // 682.67, which rounds to 683.
            Assert.Equal((512, 683), (result.Width, result.Height));
            // Swap, OK, then button 1 to confirm: the white background moves into the draw layer
            // and the stroke into the background image, which is transparent where nothing was
            // drawn.
            app.Run("click buttonSwap", "click modalContentOkButton", "button 1");
            Assert.Equal(White, pv.DrawView.Bitmap.GetPixel(100, 100));
            Assert.Equal(Red, Background(pv).GetPixel(100, 100));
            Assert.Equal(0, Background(pv).GetPixel(10, 10));
        }

        [Fact]
        public void HarmlessMistakesGetTheCodesOwnAnswers()
        {
            AppRun app = new AppRun();
            AndroidProjectView pv = app.Stroke();
            // a cancelled pick leaves the insert bar up, with nothing to draw in
            app.Run("click LayersButton", "click addLayerView", "cancel");
            // After a cancelled pick the Done button is still on screen, and Done then puts
            // nothing at the canvas centre.
            Assert.NotNull(app.Device.FindView("NavigationBarSelectDoneButton"));
            app.Run("click NavigationBarSelectDoneButton");
            Assert.Equal(0, pv.DrawView.Bitmap.GetPixel(384, 518));
            // a merge not confirmed, a preview closed without swapping and a background photo not cropped change nothing
            Assert.Contains("This cannot be undone", app.Run("click LayersButton", "click mergeUpView", "button 2"));
            string preview = app.Run("back", "click LayersButton", "click previewView", "click modalContentOkButton");
            // Closing the preview with OK finds every view and asks for no confirm, since nothing
            // was swapped.
            Assert.DoesNotContain("no view", preview);
            Assert.DoesNotContain("cannot be undone", preview);
            // A 20x20 photo whose crop is cancelled leaves the colour background and the stroke as
            // they were.
            app.Run("click LayersButton", "click changeBackgroundView", "button 1", "pick " + app.Photo("blue.png", 20, 20, Color.Blue), "click modalContentCancelButton");
            Assert.IsType<AndroidColorLayer>(pv.Layers[0]);
            Assert.Equal(0, pv.DrawView.Bitmap.GetPixel(10, 10));
            Assert.Equal(Red, pv.DrawView.Bitmap.GetPixel(100, 100));
        }
    }
}
