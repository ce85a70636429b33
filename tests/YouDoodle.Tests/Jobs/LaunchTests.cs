/*
 * Covers the app's start and restart: a fresh AppRun shows the main screen with the default
 * 768x1024 project, and pausing writes the autosave and the settings file. A new AppRun over the
 * same data folder reads them back, undo history included, or falls back to the default project
 * when the autosave does not parse.
 */
using System.IO;
using Android.Graphics;
using Path = System.IO.Path;
using Xunit;

namespace YouDoodle.Tests.Jobs
{
    public class LaunchTests
    {
        [Fact]
        public void LaunchShowsTheMainScreenWithTheDefaultProject()
        {
            AppRun app = new AppRun();
            Assert.Contains("activity shown: MainActivity", app.StartOutput);
            string views = app.Run("views");
            Assert.Contains("AndroidProjectView 768x1024", views);
            Assert.Contains("AndroidColorLayer 768x1024", views);
            Assert.Contains("AndroidDrawLayer 768x1024", views);
            Assert.Equal(Color.White.ToArgb(), app.Project.GetBitmap().GetPixel(5, 5));
            // Alpha 0.5 is the dimmed undo button, since a new project has no step to undo.
            Assert.Equal(0.5f, app.Device.FindView("UndoButton").Alpha);
        }

        [Fact]
        public void PauseSavesTheDrawingAndTheNextLaunchRestoresItWithItsUndoHistory()
        {
            AppRun app = new AppRun();
            app.Stroke();
            app.Run("pause");
            Assert.True(File.Exists(Path.Combine(app.DataFolder, "internal/Documents/autosave.ydp")));
            Assert.True(File.Exists(Path.Combine(app.DataFolder, "internal/Documents/YouDoodleSettings.json")));

            // Given the first run's data folder, this run starts from the files that pause just
            // wrote.
            AppRun next = new AppRun(app.DataFolder);
            Assert.Equal(Color.Red.ToArgb(), next.DrawPixel(100, 100));
            next.Run("click UndoButton", "wait 100");
            // One undo removes the restored stroke, so its undo history came back with it.
            Assert.Equal(0, next.DrawPixel(100, 100));
        }

        [Fact]
        public void ACorruptSavedProjectGivesTheDefaultProject()
        {
            string folder = new AppRun().DataFolder;
            File.WriteAllText(Path.Combine(folder, "internal/Documents/autosave.ydp"), "not a project");
            AppRun app = new AppRun(folder);
            Assert.Equal(768, app.Device.ProjectView.Width);
            Assert.Equal(Color.White.ToArgb(), app.Project.GetBitmap().GetPixel(5, 5));
        }
    }
}
