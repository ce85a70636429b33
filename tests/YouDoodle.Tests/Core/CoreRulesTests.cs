/*
 * Unit tests for the drawing core: a brush recolour that reaches past the canvas edge, a serial
 * task queue after a failed action, FileUtility with no file interface, a settings file round trip
 * and a flood fill inside a closed outline. xUnit makes a new instance for each test, so every
 * test gets its own temporary folder. The constructor registers that folder with FileUtility
 * through TestFileSystem, and Dispose deletes it again.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;
using Xunit;

namespace YouDoodle.Tests.Core
{
    public sealed class CoreRulesTests : IDisposable
    {
        /// <summary>
        /// Background colour of the brush test; a pixel still equal to it was left untouched.
        /// </summary>
        private static readonly Color red = new Color(200, 50, 50, 255);
        /// <summary>
        /// A fresh Guid per instance keeps each test's files apart from every other run.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "YouDoodleCoreTests", Guid.NewGuid().ToString("N"));

        public CoreRulesTests()
        {
            // FileUtility is used statically, so each test registers again with its own folder
            // before it touches files.
            FileUtility.Register(new TestFileSystem(), folder);
        }

        public void Dispose()
        {
            // Recursive, so the Personal and UndoState subfolders the tests write go with it.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Both cases push the 10x10 brush square past the canvas: (1,8) gives X from -4 to 6, left
        /// of column 0, and (18,14) gives X 13 to 23 and Y 9 to 19, past the right and bottom edges
        /// of the 20x16 canvas.
        /// </summary>
        [Theory]
        [InlineData(1, 8)]
        [InlineData(18, 14)]
        public async Task BrushAtCanvasEdgeChangesOnlyPixelsInsideItsCircle(int centerX, int centerY)
        {
            const int width = 20, height = 16;
            // Pinned, so the address taken below stays valid while Recolor writes from another
            // thread.
            Color[] pixels = GC.AllocateArray<Color>(width * height, true);
            Array.Fill(pixels, red);
            Rectangle brush = new Rectangle { X = centerX - 5, Y = centerY - 5, Width = 10, Height = 10 };
            RecolorHelper recolor = new RecolorHelper();
            recolor.Initialize(Marshal.UnsafeAddrOfPinnedArrayElement(pixels, 0), new Color(0, 0, 255, 255), width, height);
            // Runs off the test thread so that a Recolor that never returns fails the assert after
            // 5 seconds instead of blocking the run.
            Task recolorTask = Task.Run(() => recolor.Recolor(brush));
            Assert.Same(recolorTask, await Task.WhenAny(recolorTask, Task.Delay(5000)));

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Measured from the pixel's centre: for centre (1,8), pixel (0,8) is sqrt(0.25
                    // + 0.25) ≈ 0.71 from it and must be recoloured.
                    double distance = Math.Sqrt(Math.Pow(x + 0.5 - centerX, 2.0) + Math.Pow(y + 0.5 - centerY, 2.0));
                    Color pixel = pixels[(y * width) + x];
                    // Pixels between 4 and 5 from the centre are not checked either way, so the
                    // rim of the circle may come out either way.
                    if (distance > 5.0)
                    {
                        Assert.Equal(red, pixel);
                    }
                    else if (distance < 4.0)
                    {
                        // The expected colour differs from the (0,0,255,255) passed to Initialize;
                        // the test fixes this exact result.
                        Assert.Equal(new Color(0, 0, 200, 255), pixel);
                    }
                }
            }
        }

        [Fact]
        public void SerialTaskQueueGoesOnAfterAFailedAction()
        {
            SerialTaskQueue queue = new SerialTaskQueue();
            bool ran = false;
            // The first action throws; the test passes only if the queue still runs the next one.
            queue.AddAction(() => throw new IOException("disk full"));
            queue.AddAction(() => ran = true);
            Task wait = Task.Run(() => queue.WaitForEmpty());
            // Waits on the thread pool with a 5 second limit, so a queue that stalls after the
            // exception fails rather than hangs.
            Assert.Same(wait, Task.WhenAny(wait, Task.Delay(5000)).Result);
            Assert.True(ran);
            queue.Dispose();
        }

        [Fact]
        public void FileUtilityRegisteredWithoutAnImplementationUsesStandardIO()
        {
            // With no interface, the calls below go to plain file IO under the test folder, which
            // Dispose removes.
            FileUtility.Register(null, folder);
            string file = FileUtility.Combine(folder, "UndoState", "undostack.dat");
            Assert.True(FileUtility.CreateFolder(Path.GetDirectoryName(file)));
            using (Stream stream = FileUtility.CreateFile(file))
            {
                stream.WriteByte(1);
            }
            Assert.True(FileUtility.FileExists(file));
        }

        [Fact]
        public void SettingsSaveToAPathAndLoadBack()
        {
            Settings settings = new Settings
            {
                CurrentTool = DrawTool.ColorFill,
                BrushWidth = 33.0f,
                BrushFillColor = new SelectedColor { Color = new Color(1, 2, 3, 4), ColorIndex = 0, CustomFileName = "abc" },
                TextAlignment = TextAlignment.RightAfter
            };
            string path = Path.Combine(folder, "Personal", "YouDoodleSettings.json");
            // The test makes no Personal folder first, so it passes only if SaveToFile creates it.
            settings.SaveToFile(path);

            Settings loaded = new Settings();
            Assert.True(loaded.LoadFromFile(path));
            Assert.Equal(DrawTool.ColorFill, loaded.CurrentTool);
            Assert.Equal(33.0f, loaded.BrushWidth);
            // The loaded colour is a separate instance, so this holds only if SelectedColor
            // compares by value, CustomFileName included.
            Assert.Equal(settings.BrushFillColor, loaded.BrushFillColor);
            Assert.Equal(TextAlignment.RightAfter, loaded.TextAlignment);
        }

        [Fact]
        public unsafe void FloodFillFillsTheTouchedRegionUpToItsBorder()
        {
            // a closed black outline from (2,2) to (8,7) on transparent, one nearly transparent pixel inside
            const int width = 11, height = 9;
            Color[] pixels = new Color[width * height];
            for (int i = 2; i <= 8; i++)
            {
                // Top (row 2) and bottom (row 7) edges, columns 2 to 8.
                pixels[(2 * width) + i] = pixels[(7 * width) + i] = new Color(0, 0, 0, 255);
            }
            for (int i = 2; i <= 7; i++)
            {
                // Left (column 2) and right (column 8) edges, rows 2 to 7.
                pixels[(i * width) + 2] = pixels[(i * width) + 8] = new Color(0, 0, 0, 255);
            }
            // Inside the outline; the mask check below expects 255 here too, so this pixel does
            // not stop the fill.
            pixels[(4 * width) + 6] = new Color(0, 0, 0, 10);
            byte[] mask = new byte[width * height];
            Rectangle filled;
            // The pointers are valid only inside this block, so both Initialize and FloodFill run
            // in it.
            fixed (Color* source = pixels)
            fixed (byte* dest = mask)
            {
                FloodFillHelper helper = new FloodFillHelper();
                // (5,5) lies inside the outline.
                helper.Initialize((nint)source, (nint)dest, width, height, 5, 5, 20.0f);
                filled = helper.FloodFill();
            }

            // The interior only: columns 3 to 7 and rows 3 to 6, outline excluded.
            Assert.Equal(new Rectangle { X = 3, Y = 3, Width = 5, Height = 4 }, filled);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    bool inside = (x > 2 && x < 8 && y > 2 && y < 7);
                    // Exactly the interior is 255; the outline and everything outside must not be.
                    Assert.Equal(inside, mask[(y * width) + x] == 255);
                }
            }
        }
    }
}
