using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Views;
using AndroidHost;
using com.digitalruby.youdoodle;

namespace YouDoodle.Tests.Jobs
{
    /// <summary>Starts YouDoodle through the host in a fresh data folder, as a user would, and runs commands on it.</summary>
    public sealed class AppRun
    {
        public readonly string DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "youdoodle-test-" + Guid.NewGuid().ToString("N"));
        public readonly Device Device;
        public readonly string StartOutput;

        public AppRun(string dataFolder = null)
        {
            // A given folder replaces the fresh one, so a run can start on data left by another
            // run.
            if (dataFolder != null)
            {
                DataFolder = dataFolder;
            }
            Device = new Device(DataFolder);
            StartOutput = Device.Start();
        }

        /// <summary>Runs each command line in turn; returns all the app showed.</summary>
        public string Run(params string[] commands)
        {
            string text = string.Empty;
            foreach (string command in commands)
            {
                text += Device.Run(command);
            }
            return text;
        }

        public AndroidProjectView Project => (AndroidProjectView)Device.ProjectView;

        /// <summary>A stroke along the row y (drawn from about x = 95 to 159) with the brush as it is (red by default),
        /// or with the pencil in that swatch of its colour strip.</summary>
        public AndroidProjectView Stroke(int y = 100, int swatch = -1)
        {
            if (swatch >= 0)
            {
                // With a swatch given, the pencil and its colour are chosen before the stroke.
                ToolUi.Choose(this, "Pencil", "FillColor", swatch);
            }
            Run($"touch down 50 {y}", "wait 20", $"touch move 80 {y}", "wait 20", $"touch move 100 {y}", "wait 20", $"touch move 150 {y}", "wait 20", $"touch move 160 {y}", $"touch up 160 {y}", "wait 500");
            return Project;
        }

        /// <summary>A pixel of the draw layer (the foreground).</summary>
        public int DrawPixel(int x, int y) => Project.DrawView.Bitmap.GetPixel(x, y);

        /// <summary>A PNG of one colour in the device's data folder.</summary>
        public string Photo(string name, int w, int h, Color c) => Png(System.IO.Path.Combine(DataFolder, name), w, h, c);

        /// <summary>A PNG of one colour at that path (its folder is made).</summary>
        public static string Png(string path, int w, int h, Color c)
        {
            // File.Create fails on a missing folder, so the folder is created first.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            Bitmap b = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            new Canvas(b).DrawColor(c);
            using (FileStream s = File.Create(path)) { b.Compress(Bitmap.CompressFormat.Png, 100, s); }
            return path;
        }

        /// <summary>All pixels of a bitmap, row by row.</summary>
        public static int[] Pixels(Bitmap b)
        {
            int[] px = new int[b.Width * b.Height];
            // The stride is the bitmap's width, so the pixel (x, y) is at y * Width + x.
            b.GetPixels(px, 0, b.Width, 0, 0, b.Width, b.Height);
            return px;
        }
    }

    /// <summary>What a user does on the tool settings: taps a swatch of a picker, chooses a tool, drags on the drawing.</summary>
    internal static class ToolUi
    {
        /// <summary>Taps the i-th item of a picker or colour grid (the items of its first child), as laid out on the screen.</summary>
        public static string Tap(AppRun app, string id, int i)
        {
            // Left, Top and Width below are read from the layout, so everything is laid out first.
            AndroidStub.ViewRoot.LayoutAll();
            var picker = (ViewGroup)app.Device.FindView(id);
            View v = ((ViewGroup)picker.GetChildAt(0)).GetChildAt(i);
            // Subtracting ScrollX taps a scrolled strip where the item is shown. For example, an
            // item at Left 300 and Width 100, with ScrollX 120, is tapped at x = 230.
            int x = v.Left + v.Width / 2 - picker.ScrollX, y = v.Top + v.Height / 2;
            return app.Run($"touch {id} down {x} {y}", $"touch {id} up {x} {y}", "wait 100");
        }

        /// <summary>BrushButton, the tool's button, optionally a swatch of its colour strip, then OK (or Cancel).</summary>
        public static string Choose(AppRun app, string tool, string picker = null, int swatch = 0, bool ok = true)
        {
            string shown = app.Run("click BrushButton", "wait 100", "click " + tool, "wait 100");
            if (picker != null) { shown += Tap(app, picker, swatch); }
            return shown + app.Run(ok ? "click modalContentOkButton" : "click modalContentCancelButton", "wait 200");
        }

        /// <summary>One finger: down at the first point, moves through the others, up at the last.</summary>
        public static string[] Drag(params int[] xy)
        {
            // The list needs pairs, at least one. Drag(10,20,30,40) gives down 10 20, wait, move
            // 30 40, wait, up 30 40, wait 100.
            var c = new List<string> { $"touch down {xy[0]} {xy[1]}" };
            for (int i = 2; i < xy.Length; i += 2) { c.Add("wait 20"); c.Add($"touch move {xy[i]} {xy[i + 1]}"); }
            // The finger lifts where the last move went; there is no extra move before up.
            c.Add("wait 20"); c.Add($"touch up {xy[^2]} {xy[^1]}"); c.Add("wait 100");
            return c.ToArray();
        }
    }
}
