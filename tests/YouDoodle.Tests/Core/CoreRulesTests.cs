using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;
using DigitalRubyShared.YouDoodle.Project;
using Xunit;

namespace YouDoodle.Tests.Core
{
    public sealed class CoreRulesTests : IDisposable
    {
        private static readonly Color red = new Color(200, 50, 50, 255);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "YouDoodleCoreTests", Guid.NewGuid().ToString("N"));

        public CoreRulesTests()
        {
            FileUtility.Register(new TestFileSystem(), folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Theory]
        [InlineData(1, 8)]
        [InlineData(18, 14)]
        public async Task BrushAtCanvasEdgeChangesOnlyPixelsInsideItsCircle(int centerX, int centerY)
        {
            TestCanvas canvas = new TestCanvas(20, 16, red);
            Rectangle brush = new Rectangle { X = centerX - 5, Y = centerY - 5, Width = 10, Height = 10 };
            RecolorHelper recolor = new RecolorHelper();
            recolor.Initialize(canvas.LockBytes(), new Color(0, 0, 255, 255), canvas.Width, canvas.Height);
            Task recolorTask = Task.Run(() => recolor.Recolor(brush));
            Assert.Same(recolorTask, await Task.WhenAny(recolorTask, Task.Delay(5000)));

            for (int y = 0; y < canvas.Height; y++)
            {
                for (int x = 0; x < canvas.Width; x++)
                {
                    double distance = Math.Sqrt(Math.Pow(x + 0.5 - centerX, 2.0) + Math.Pow(y + 0.5 - centerY, 2.0));
                    Color pixel = canvas.Pixels[(y * canvas.Width) + x];
                    if (distance > 5.0)
                    {
                        Assert.Equal(red, pixel);
                    }
                    else if (distance < 4.0)
                    {
                        Assert.Equal(new Color(0, 0, 200, 255), pixel);
                    }
                }
            }
        }

        [Fact]
        public void ProjectFileKeepsLayersAndLz4CompressedPixels()
        {
            byte[] pixels = Enumerable.Range(0, 64 * 32 * 4).Select(i => (byte)(i % 7 == 0 ? i * 31 : i / 64)).ToArray();
            IntPtr data = Marshal.AllocHGlobal(pixels.Length);
            Marshal.Copy(pixels, 0, data, pixels.Length);
            DrawLayer drawLayer = new DrawLayer { UniqueId = "draw", Width = 64, Height = 32, ScaleX = 1.0f, ScaleY = 1.0f };
            drawLayer.ImageData = data;
            drawLayer.ImageDataLength = pixels.Length;
            drawLayer.ImageDataFree = () => Marshal.FreeHGlobal(data);
            ColorLayer colorLayer = new ColorLayer { UniqueId = "back", Width = 64, Height = 32, Color = red };
            string path = Path.Combine(folder, "autosave.ydp");
            DateTime created = new DateTime(2020, 5, 17, 10, 30, 0);
            new Project { CreationDate = created, Width = 64, Height = 32 }.SaveToFile(path, 2, new Layer[] { colorLayer, drawLayer });

            Project loaded = new Project();
            List<string> seen = new List<string>();
            foreach (Layer layer in loaded.LoadFromFile(path))
            {
                seen.Add(layer.LayerType + ":" + layer.UniqueId);
                if (layer is ImageLayer image)
                {
                    byte[] back = new byte[image.ImageDataLength];
                    Marshal.Copy(image.ImageData, back, 0, back.Length);
                    Assert.Equal(pixels, back);
                }
                else
                {
                    Assert.Equal(red, ((ColorLayer)layer).Color);
                }
            }
            Assert.Equal(new[] { "Color:back", "Draw:draw" }, seen);
            Assert.Equal(created, loaded.CreationDate);
            Assert.Equal(64, loaded.Width);
            Assert.Equal(32, loaded.Height);
        }

        [Fact]
        public void OneToolGestureIsOneUndoStepThatUndoesAndRedoes()
        {
            DrawManager drawManager = new DrawManager(null) { Painter = new TestPainter() };
            TestCanvas canvas = new TestCanvas(32, 24, red);
            drawManager.Canvas = canvas;
            RecolorDrawToolCustom tool = new RecolorDrawToolCustom { DrawManager = drawManager, Width = 10.0f };
            tool.Color = new SelectedColor { Color = new Color(0, 0, 255, 255), ColorIndex = 6 };
            drawManager.DrawTool = tool;
            tool.Activate();
            Color[] before = canvas.Snapshot();

            tool.Tapped(16.0f, 12.0f);
            Color[] after = canvas.Snapshot();
            Assert.NotEqual(before, after);
            Assert.True(drawManager.CanUndo);

            Assert.True(drawManager.PerformUndo());
            Assert.Equal(before, canvas.Pixels);
            Assert.False(drawManager.CanUndo);
            Assert.True(drawManager.PerformRedo());
            Assert.Equal(after, canvas.Pixels);
            Assert.False(drawManager.CanRedo);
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
            settings.SaveToFile(path);

            Settings loaded = new Settings();
            Assert.True(loaded.LoadFromFile(path));
            Assert.Equal(DrawTool.FloodFill, loaded.CurrentTool);
            Assert.Equal(33.0f, loaded.BrushWidth);
            Assert.Equal(settings.BrushFillColor, loaded.BrushFillColor);
            Assert.Equal(TextAlignment.RightAfter, loaded.TextAlignment);
            Assert.DoesNotContain("ARGB", File.ReadAllText(path));
        }

        [Fact]
        public unsafe void FloodFillFillsTheTouchedRegionUpToItsBorder()
        {
            // a closed black outline from (2,2) to (8,7) on transparent, one nearly transparent pixel inside
            const int width = 11, height = 9;
            Color[] pixels = new Color[width * height];
            for (int i = 2; i <= 8; i++)
            {
                pixels[(2 * width) + i] = pixels[(7 * width) + i] = new Color(0, 0, 0, 255);
            }
            for (int i = 2; i <= 7; i++)
            {
                pixels[(i * width) + 2] = pixels[(i * width) + 8] = new Color(0, 0, 0, 255);
            }
            pixels[(4 * width) + 6] = new Color(0, 0, 0, 10);
            byte[] mask = new byte[width * height];
            Rectangle filled;
            fixed (Color* source = pixels)
            fixed (byte* dest = mask)
            {
                FloodFillHelper helper = new FloodFillHelper();
                helper.Initialize((nint)source, (nint)dest, width, height, 5, 5, 20.0f);
                filled = helper.FloodFill();
            }

            Assert.Equal(new Rectangle { X = 3, Y = 3, Width = 5, Height = 4 }, filled);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    bool inside = (x > 2 && x < 8 && y > 2 && y < 7);
                    Assert.Equal(inside ? 255 : 0, mask[(y * width) + x]);
                }
            }
        }
    }
}
