/*
 * Covers jobs that leave the main screen: the stamp picker against a DrawingService started in
 * this process, frames, filters, and screen recording. It also covers the results
 * SolidColorActivity and StampsActivity hand back to another app, and the actions on a saved
 * image's notification. Images handed back are read from the file
 * IntentController.Instance.FilePath names. Colours that may have been scaled or blended are
 * compared with a tolerance.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.Graphics;
using com.digitalruby.youdoodle;
using Xunit;

namespace YouDoodle.Tests.Jobs
{
    /// <summary>Jobs that reach outside the main screen: stamps from the drawing service, frames, filters, screen recording,
    /// the picker activities, notification actions.</summary>
    public class OutsideTests
    {
        private static readonly Color Green = new Color(0, 200, 0, 255), Yellow = new Color(255, 255, 0, 255);
        /// <summary>
        /// Cached URL of the started service, shared by every test in the class so the service
        /// starts at most once per process; it stays null until the service answers.
        /// </summary>
        private static string serviceUrl;

        /// <summary>The stamp service (stubs/DrawingService) in this process, serving a pack of one 40x40 red stamp.</summary>
        private static string StampService()
        {
            if (serviceUrl != null) { return serviceUrl; }
            // A folder with a fresh GUID name holds the pack: an Animals category with one 40x40
            // red cat.png.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "youdoodle-stamps-" + Guid.NewGuid().ToString("N"));
            AppRun.Png(System.IO.Path.Combine(folder, "Animals", "cat.png"), 40, 40, Color.Red);
            // Listening on port 0 makes the system choose a free port, and the listener is stopped
            // again so the service can bind to that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            // The DrawingService assembly's entry point runs on a background thread, which cannot
            // keep the test process alive, with the URL and the pack folder as its arguments.
            var entry = System.Reflection.Assembly.Load("DrawingService").EntryPoint;
            new Thread(() => entry.Invoke(null, new object[] { new[] { "--urls", url, folder } })) { IsBackground = true }.Start();
            using (var client = new System.Net.Http.HttpClient())
            {
                // Polls the packages endpoint up to 100 times, 50 ms apart, about 5 s in all; a
                // refused connection or an error status surfaces from Wait as an
                // AggregateException.
                for (int i = 0; i < 100 && serviceUrl == null; i++)
                {
                    try { client.GetStringAsync(url + "/api/packages/p").Wait(); serviceUrl = url + "/api/"; } catch (AggregateException) { Thread.Sleep(50); }
                }
            }
            // Null if the service never answered within the polls.
            return serviceUrl;
        }

        /// <summary>
        /// Decodes the image an activity handed back, from the file path IntentController holds.
        /// </summary>
        private static Bitmap Returned() => BitmapFactory.DecodeFile(IntentController.Instance.FilePath);

        /// <summary>
        /// Each of red, green and blue must be within 39 of the expected value and alpha above 200,
        /// so scaled or blended pixels still match.
        /// </summary>
        private static bool Near(int c, Color e) => Math.Abs(Color.GetRedComponent(c) - e.R) < 40 && Math.Abs(Color.GetGreenComponent(c) - e.G) < 40
            && Math.Abs(Color.GetBlueComponent(c) - e.B) < 40 && Color.GetAlphaComponent(c) > 200;

        [Fact]
        public void StampsFromTheServiceAreInsertedOverTheDrawingOrReturnedToTheCaller()
        {
            // The app takes its service URL from this variable, and finally clears it again.
            Environment.SetEnvironmentVariable("YOUDOODLE_API_URL", StampService());
            try
            {
                var app = new AppRun();
                string shown = app.Run("click ToolsButton", "click insertStampButton", "wait 100", "views");
                // The category label and its thumbnail image show the pack was fetched from the
                // service.
                Assert.Contains("#PackageImageCategoryLabel \"Animals\"", shown);
                var thumbnail = (ThumbnailImageView)app.Device.FindView("PackageImageCategoryImageView");
                Assert.NotNull(((Android.Widget.ImageView)thumbnail.GetChildAt(0)).Drawable);
                app.Run("item PackageImageCategoriesView 0", "item PackageImagesForCategoryGridView 0", "wait 1000", "click NavigationBarSelectDoneButton");
                var pv = app.Project;
                // More than 1000 red pixels in the foreground show the stamp was drawn in on Done.
                Assert.True(AppRun.Pixels(pv.GetForegroundBitmap()).Count(c => c == Color.Red.ToArgb()) > 1000);

                // J42: another app asks StampsActivity for a stamp
                string result = app.Run("start StampsActivity", "item PackageImageCategoriesView 0", "item PackageImagesForCategoryGridView 0");
                // Started by another app, the stamp picker returns Ok with the file URI and writes
                // the stamp, still 40 px wide, to that file.
                Assert.Contains("result to the other app: Ok data=" + IntentController.Instance.FileUri, result);
                Bitmap stamp = Returned();
                Assert.True(stamp.Width == 40 && stamp.GetPixel(20, 20) == Color.Red.ToArgb());
            }
            finally { Environment.SetEnvironmentVariable("YOUDOODLE_API_URL", null); }
        }

        [Fact]
        public void StampServiceNotRunningShowsTheError()
        {
            // Points the app at a local port where the stamp service is not started.
            Environment.SetEnvironmentVariable("YOUDOODLE_API_URL", "http://127.0.0.1:9/api/");
            try
            {
                var app = new AppRun();
                string shown = app.Run("click ToolsButton", "click insertStampButton", "views");
                Assert.Contains("dialog: Error", shown);
                // After the error dialog the category list is empty.
                Assert.Equal(0, ((Android.Widget.ListView)app.Device.FindView("PackageImageCategoriesView")).Count);
            }
            finally { Environment.SetEnvironmentVariable("YOUDOODLE_API_URL", null); }
        }

        /// <summary>A 200x200 green frame with a transparent 100x100 hole in the middle.</summary>
        private static string Frame(string path)
        {
            Bitmap b = Bitmap.CreateBitmap(200, 200, Bitmap.Config.Argb8888);
            new Canvas(b).DrawColor(Green);
            // A zeroed 100x100 array written at (50, 50) makes the pixels from 50 to 149 on both
            // axes transparent.
            b.SetPixels(new int[100 * 100], 0, 100, 50, 50, 100, 100);
            // PNG keeps the transparent hole; Android ignores the quality argument for PNG.
            using (var s = File.Create(path)) { b.Compress(Bitmap.CompressFormat.Png, 100, s); }
            return path;
        }

        [Fact]
        public void PhotoPickedIntoAFrameMakesANewProject()
        {
            var app = new AppRun();
            string frame = Frame(System.IO.Path.Combine(app.DataFolder, "frame.png"));
            string photo = app.Photo("photo.png", 100, 100, Yellow);
            app.Run("click ToolsButton", "click createNewAnimationButton", "pick " + frame, "touch mainScrollView down 540 934",
                "touch mainScrollView up 540 934", "wait 400", "pick " + photo, "click modalContentOkButton", "wait 500", "click okButton");
            var pv = app.Project;
            Bitmap fg = pv.GetForegroundBitmap(), bg = pv.GetBackgroundBitmap();
            Assert.Equal(200, fg.Width);
            // The new project has the frame's 200 px size, with the frame in the foreground: green
            // at the corner and transparent at the centre, inside the hole.
            Assert.True(fg.GetPixel(5, 5) == Green.ToArgb() && fg.GetPixel(100, 100) == 0);
            // The photo becomes the background, showing yellow through the hole.
            Assert.True(bg.GetPixel(100, 100) == Yellow.ToArgb());
        }

        [Fact]
        public void FilterReplacesTheBackground()
        {
            var app = new AppRun();
            app.Run("click ToolsButton", "click applyFilterButton", "option 2", "option 4", "click okButton");
            Bitmap bg = app.Project.GetBackgroundBitmap();
            // With these two options chosen, the filtered result replaces the background and is
            // black at (5, 5).
            Assert.Equal(Color.Black.ToArgb(), bg.GetPixel(5, 5));
        }

        [Fact]
        public void ScreenRecordingWritesTheVideoAndOffersIt()
        {
            var app = new AppRun();
            // The second press of the record button offers options, and option 1 stops the
            // recording.
            string shown = app.Run("click ToolsButton", "click recordButton", "click modalContentOkButton", "pick", "click ToolsButton", "click recordButton", "option 1");
            // Exactly one MP4 is written anywhere under the data folder.
            string video = Directory.GetFiles(app.DataFolder, "*.mp4", SearchOption.AllDirectories).Single();
            Assert.Contains("recording stopped: " + video, shown);
            Assert.Contains("dialog: Video saved", shown);
            // The saved video is offered in a SEND intent by its file URI.
            Assert.Contains("action.SEND type=video/mp4 android.intent.extra.STREAM=file://" + video, shown);
        }

        [Fact]
        public void SolidColorActivityReturnsTheColourOrTheTiledTexture()
        {
            var app = new AppRun();
            string texture = app.Photo("tex.png", 16, 16, Color.Blue);
            Bitmap t = BitmapFactory.DecodeFile(texture).Copy(Bitmap.Config.Argb8888, true);
            // The left half, x 0 to 7, is painted red and the right half stays blue.
            new Canvas(t).DrawRect(0, 0, 8, 16, new Paint { Color = Color.Red });
            using (var s = File.Create(texture)) { t.Compress(Bitmap.CompressFormat.Png, 100, s); }

            // -65536 is 0xFFFF0000, opaque red, the picker's default; outputX and outputY set the
            // 64x32 size of the returned bitmap.
            Assert.Contains("result to the other app: Ok com.digitalruby.youdoodle.picksolidcolor.color=-65536", app.Run("start SolidColorActivity outputX=64 outputY=32", "click DonateButton"));
            Bitmap solid = Returned();
            Assert.True(solid.Width == 64 && solid.Height == 32 && solid.GetPixel(60, 30) == Color.Red.ToArgb());

            // Imports the texture in place of a colour before confirming.
            app.Run("start SolidColorActivity outputX=64 outputY=32", "click colorPickerMainImportButton", "pick " + texture, "click modalContentOkButton", "wait 300", "click DonateButton");
            Bitmap tiled = Returned();
            Assert.True(tiled.Width == 64 && tiled.Height == 32);
            // With the 16 px tile repeated from the left edge, x = 18 falls 2 px into a tile, in
            // its red half, and x = 58 falls 10 px in, in its blue half.
            Assert.True(Near(tiled.GetPixel(18, 20), Color.Red) && Near(tiled.GetPixel(58, 20), Color.Blue));
        }

        [Fact]
        public void NotificationActionsViewShareOpenAndDeleteTheSavedImage()
        {
            var app = new AppRun();
            app.Run("menu MenuSave", "option 2", "button 1", "wait 100");
            // The default-named PNG is the only one saved.
            string saved = Directory.GetFiles(app.DataFolder, "youdoodle-*.png", SearchOption.AllDirectories).Single();
            // Action 0 views the image as a PNG through the file provider, at its path below the
            // external folder.
            Assert.Contains("action.VIEW data=content://com.digitalruby.youdoodle.fileprovider/external/" + System.IO.Path.GetRelativePath(System.IO.Path.Combine(app.DataFolder, "external"), saved) + " type=image/png", app.Run("notification 0", "back"));
            Assert.Contains("action.SEND type=image/png", app.Run("notification 2", "back"));
            // Tapping the notification itself runs UriActionActivity, which finishes and brings
            // the main screen up.
            Assert.Contains("activity finished: UriActionActivity\nactivity shown: MainActivity", app.Run("notification").Replace("\r", ""));
            // Action 1 removes the notification and deletes the saved file.
            Assert.Contains("notification removed", app.Run("notification 1"));
            Assert.False(File.Exists(saved));
        }

        [Fact]
        public void HarmlessMistakesGetTheCodesOwnAnswers()
        {
            var app = new AppRun();
            string photo = app.Photo("photo.png", 100, 100, Yellow);
            // frames: no frame picked, OK
            Assert.Contains("dialog: Frames", app.Run("click ToolsButton", "click createNewAnimationButton", "cancel", "click okButton", "button 1"));
            // filter cancelled: the next import gets the picked photo, not the foreground the filter was given
            app.Run("click cancelButton", "click ToolsButton", "click applyFilterButton", "option 1", "click cancelButton");
            app.Run("menu MenuImportImageNormal", "pick " + photo, "click modalContentOkButton", "wait 300");
            Assert.True(Near(app.Project.GetForegroundBitmap().GetPixel(50, 50), Yellow));
            // recording not allowed: nothing is recorded
            Assert.DoesNotContain("recording", app.Run("click ToolsButton", "click recordButton", "click modalContentOkButton", "cancel"));
            // colour picker cancelled
            Assert.Contains("result to the other app: Canceled", app.Run("start SolidColorActivity", "click CancelButton"));
            // notification of a saved image that is gone
            app.Run("menu MenuSave", "option 2", "button 1", "wait 100");
            // The saved image is deleted outside the app before its notification's view action is
            // used.
            File.Delete(Directory.GetFiles(app.DataFolder, "youdoodle-*.png", SearchOption.AllDirectories).Single());
            Assert.Contains("toast: There was a problem getting the image.", app.Run("notification 0"));
        }
    }
}
