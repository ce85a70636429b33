/*
 * Exercises the main screen through AppRun scripts: menu commands for a blank canvas, import,
 * save, share and links, resume checks, gestures on the zoomable scroll view, and undo and redo.
 * Saved and shared images land under the data folder's external folder. The strings checked with
 * Contains are the run's output of dialogs, intents, toasts and notifications. Confirm dialogs
 * take button 1 to go ahead and button 2 to decline.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Android.Graphics;
using Path = System.IO.Path;
using Android.Views;
using AndroidStub;
using com.digitalruby.youdoodle;
using Xunit;

namespace YouDoodle.Tests.Jobs
{
    public class MainScreenTests
    {
        /// <summary>
        /// Folder the saved and shared images are written to and looked for in.
        /// </summary>
        private static string Pictures(AppRun app) => Path.Combine(app.DataFolder, "external/com.digitalruby.youdoodle");

        [Fact]
        public void ResumeRefreshesTheUndoButtonsAndWarnsOfLowFreeSpace()
        {
            AppRun app = new AppRun();
            app.Stroke();
            // With 200,000,000 bytes free, resume shows no low space warning.
            Host.FreeSpaceOverride = 200_000_000;
            Assert.DoesNotContain("Free space is low", app.Run("pause", "resume", "wait 600"));
            // After one stroke, resume leaves Undo fully on and Redo dimmed.
            Assert.Equal(1.0f, app.Device.FindView("UndoButton").Alpha);
            Assert.Equal(0.5f, app.Device.FindView("RedoButton").Alpha);
            Host.FreeSpaceOverride = 100_000_000;
            string shown = app.Run("pause", "resume", "wait 600");
            // 100,000,000 bytes over 1,048,576 bytes per MB gives 95.37, shown as 95.4; the
            // warning appears once for the internal folder and once for the external one.
            Assert.Contains("Free space is low: 95.4 MB left in " + app.DataFolder + "/internal", shown);
            Assert.Contains("Free space is low: 95.4 MB left in " + app.DataFolder + "/external", shown);
        }

        [Fact]
        public void TransparentBlankCanvasReplacesTheDrawingOnlyAfterTheConfirm()
        {
            AppRun app = new AppRun();
            app.Stroke();
            // Button 2 declines the blank canvas, so the stroke's red is still there.
            Assert.Contains("This cannot be undone. Proceed?", app.Run("menu MenuBlankCanvasTransparent", "button 2", "wait 600"));
            Assert.Equal(Color.Red.ToArgb(), app.DrawPixel(100, 100));
            // Accepting gives a transparent canvas of the same 768 px width with no undo history.
            app.Run("menu MenuBlankCanvasTransparent", "button 1", "wait 600");
            Assert.Equal(0, app.Project.GetBitmap().GetPixel(100, 100));
            Assert.Equal(768, app.Device.ProjectView.Width);
            Assert.False(app.Project.CanUndo);
        }

        /// <summary>
        /// The two import menus differ only in where the photo goes: the normal import puts it in
        /// the draw layer over a colour layer, while the background import makes it an image layer
        /// under an empty draw layer.
        /// </summary>
        [Theory]
        [InlineData("MenuImportImageNormal", "AndroidColorLayer,AndroidDrawLayer")]
        [InlineData("MenuImportImageBackground", "AndroidImageLayer,AndroidDrawLayer")]
        public void APickedPhotoBecomesANewDrawing(string menu, string layers)
        {
            AppRun app = new AppRun();
            string photo = app.Photo("photo.png", 300, 200, Color.Blue);
            // Cancelling the photo request, sent as a GET_CONTENT intent for images, leaves the
            // 768 px wide project.
            Assert.Contains("android.intent.action.GET_CONTENT type=image/*", app.Run("menu " + menu, "cancel", "wait 600"));
            Assert.Equal(768, app.Device.ProjectView.Width);
            app.Run("menu " + menu, "pick " + photo, "wait 100", "click modalContentOkButton", "wait 600");
            AndroidProjectView project = app.Project;
            // The picked 300x200 photo sets the new drawing's size.
            Assert.Equal(300, project.Width);
            Assert.Equal(layers, string.Join(",", project.Layers.Select(l => l.GetType().Name)));
            Assert.Equal(Color.Blue.ToArgb(), project.GetBitmap().GetPixel(150, 100));
            Assert.Equal(menu == "MenuImportImageNormal" ? Color.Blue.ToArgb() : 0, app.DrawPixel(150, 100));
            // the app's solid colour picker, offered in the chooser, gives a drawing of the current size
            app.Run("menu " + menu, "choose 0", "click DonateButton", "wait 100", "click modalContentOkButton", "wait 600");
            // The solid colour picker keeps the current 300x200 size, not the default 768x1024.
            Assert.Equal((300, 200), (app.Project.Width, app.Project.Height));
        }

        [Fact]
        public void SaveWritesTheWatermarkedPngScansItAndNotifies()
        {
            AppRun app = new AppRun();
            // Option 2 saves a PNG under the typed name, here mine.png; option 1 in the next test
            // gives a JPEG.
            string shown = app.Run("menu MenuSave", "option 2", "text mine", "button 1", "wait 600");
            string file = Path.Combine(Pictures(app), "mine.png");
            Assert.Contains("media scanner: " + file, shown);
            Assert.Contains("notification: Saved: Saved mine.png to the gallery.", shown);
            Bitmap saved = BitmapFactory.DecodeFile(file);
            Assert.Equal(768, saved.Width);
            Assert.Equal(Color.White.ToArgb(), saved.GetPixel(5, 5));
            // Range(400, 368) covers x = 400 to 767 on row 1000; a pixel there that is not white
            // shows the watermark was drawn into the saved file.
            Assert.Contains(Enumerable.Range(400, 368), x => saved.GetPixel(x, 1000) != Color.White.ToArgb());
            // an export of a part of the drawing starts at that part's corner
            Bitmap part = app.Project.GetBitmap(700, 1000, 60, 20, null);
            // The 60x20 part taken from (700, 1000) ends at (759, 1019) of the drawing, which is
            // white.
            Assert.Equal(Color.White.ToArgb(), part.GetPixel(59, 19));
        }

        [Fact]
        public void SaveWithoutANameUsesTheDefaultName()
        {
            AppRun app = new AppRun();
            // A name made only of spaces counts as none, and the file gets the youdoodle- default
            // name.
            app.Run("menu MenuSave", "option 1", "text  ", "button 1", "wait 600");
            Assert.Matches(@"^youdoodle-.*\.jpg$", Path.GetFileName(Directory.GetFiles(Pictures(app)).Single()));
        }

        [Fact]
        public void ShareSendsTheImageThroughTheFileProviderAndDeletesItAfter()
        {
            AppRun app = new AppRun();
            string shown = app.Run("menu MenuShare", "option 1", "wait 600");
            string file = Directory.GetFiles(Pictures(app), "*.jpg").Single();
            // the file under the manifest's provider paths (external-path name="external"), and the manifest's application label
            Assert.Contains("android.intent.action.SEND type=image/jpeg android.intent.extra.STREAM=content://com.digitalruby.youdoodle.fileprovider/external/com.digitalruby.youdoodle/"
                + Path.GetFileName(file) + " android.intent.extra.SUBJECT=Shared from YouDoodle ", shown);
            // Coming back from the share sheet deletes the shared file.
            app.Run("back", "wait 100");
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void RemoveAdsAndHelpOpenTheStoreAndTheVideo()
        {
            AppRun app = new AppRun();
            // Each menu starts a VIEW intent, and back returns to the main screen before the next
            // command.
            Assert.Contains("action.VIEW data=https://play.google.com/store/apps/details?id=com.digitalruby.youdoodlepro", app.Run("menu MenuRemoveAds", "back"));
            Assert.Contains("action.VIEW data=https://www.youtube.com/watch?v=j2nGaRk_ysU&hd=1", app.Run("menu MenuHelp", "back"));
        }

        [Fact]
        public void TwoFingersPanAndPinchDoubleTapZoomsInAndZoomIsClamped()
        {
            AppRun app = new AppRun();
            var scroll = (UIScrollView)app.Device.FindView("ScrollView");
            View view = app.Device.ProjectView;
            // the zoom animations run on real time (350 ms)
            Thread.Sleep(400);
            app.Run("wait 50");
            float fit = scroll.FitZoomScale, x = view.TranslationX;
            // Both fingers move 60 px right together, which pans the view by 60 times the fit
            // zoom.
            app.Run("touch2 down 100 100 200 100", "touch2 move 110 100 210 100", "touch2 move 160 100 260 100", "touch2 up 160 100 260 100");
            Assert.Equal(x + 60 * fit, view.TranslationX, 2);
            // The finger gap goes from 100 to 102 to 200, a doubling, so the zoom goes to twice
            // the fit zoom.
            app.Run("touch2 down 300 300 400 300", "touch2 move 299 300 401 300", "touch2 move 250 300 450 300", "touch2 up 250 300 450 300");
            Assert.Equal(2 * fit, scroll.ZoomScale, 4);
            // A double tap zooms in to 80% of the maximum once the real-time animation has run.
            app.Run("touch down 300 300", "touch up 300 300", "wait 50", "touch down 300 300", "touch up 300 300", "wait 50");
            Thread.Sleep(400);
            app.Run("wait 50");
            Assert.Equal(scroll.MaxScale * 0.8f, scroll.ZoomScale);
            // Pan, pinch and double tap add no undo step.
            Assert.False(app.Project.CanUndo);
            // The gap shrinks from 10 to 0.1, a hundredfold, but the zoom stops at half the fit
            // zoom.
            app.Run("touch2 down 300 300 310 300", "touch2 move 300 300 309 300", "touch2 move 300 300 300.1 300", "touch2 up 300 300 300.1 300");
            Assert.Equal(fit * 0.5f, scroll.ZoomScale);
        }

        [Fact]
        public void AMainScreenMadeAnewShowsTheToolPreviewInItsOwnWindow()
        {
            AppRun app = new AppRun();
            // the activity made anew (as after a rotation) builds a new drawing in its own window
            Host.Launch(new MainActivity { Intent = new Android.Content.Intent(Android.Content.Intent.ActionMain) });
            app.Run("wait 1000");
            // Showing the tool preview on the new activity's drawing adds an AndroidPreviewView to
            // the view tree.
            app.Project.DrawManager.UI.ShowPreview(100, 100);
            Assert.Contains("AndroidPreviewView", app.Run("views"));
        }

        [Fact]
        public void UndoAndRedoGoOneStrokeAtATime()
        {
            AppRun app = new AppRun();
            // Undo and redo with no history produce no output at all.
            Assert.Equal(string.Empty, app.Run("click UndoButton", "click RedoButton", "wait 100"));
            app.Stroke();
            // Stroke(200) draws a second stroke lower down, a separate undo step from the first
            // one at row 100.
            app.Stroke(200);
            app.Run("click UndoButton", "wait 100");
            Assert.Equal(Color.Red.ToArgb(), app.DrawPixel(100, 100));
            Assert.Equal(0, app.DrawPixel(100, 200));
            app.Run("click UndoButton", "wait 100");
            Assert.Equal(0, app.DrawPixel(100, 100));
            Assert.Equal(0.5f, app.Device.FindView("UndoButton").Alpha);
            Assert.Equal(1.0f, app.Device.FindView("RedoButton").Alpha);
            app.Run("click RedoButton", "wait 100");
            Assert.Equal(Color.Red.ToArgb(), app.DrawPixel(100, 100));
            Assert.Equal(0, app.DrawPixel(100, 200));
            // a reset that keeps the current canvas: the next stroke is still an undo step of its own
            app.Project.DrawManager.Reset(false);
            app.Stroke(300);
            app.Run("click UndoButton", "wait 100");
            Assert.Equal(0, app.DrawPixel(100, 300));
            Assert.Equal(Color.Red.ToArgb(), app.DrawPixel(100, 100));
        }
    }
}
