using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace YouDoodle.Tests.Core
{
    /// <summary>
    /// Plain System.IO file interface for FileUtility
    /// </summary>
    internal sealed class TestFileSystem : IFileInterface
    {
        public string Combine(params string[] paths) => Path.Combine(paths);
        public void CreateFolder(string folder) => Directory.CreateDirectory(folder);
        public void DeleteFolder(string folder, bool recursive) => Directory.Delete(folder, recursive);
        public bool FolderExists(string folder) => Directory.Exists(folder);
        public IEnumerable<string> GetFilesInFolder(string folder, string pattern, bool recursive) =>
            Directory.GetFiles(folder, pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        public bool FileExists(string file) => File.Exists(file);
        public long GetFileLength(string file) => new FileInfo(file).Length;
        public Stream CreateFile(string file) => File.Create(file);
        public Stream OpenFile(string file, DigitalRubyShared.FileAccess access) =>
            access == DigitalRubyShared.FileAccess.ReadOnly ? File.OpenRead(file) : File.Open(file, FileMode.Open, System.IO.FileAccess.ReadWrite);
        public void MoveFile(string source, string destination) => File.Move(source, destination);
        public void DeleteFile(string file) => File.Delete(file);
        public string ReadAllText(string file) => File.ReadAllText(file);
        public bool WriteAllText(string file, string text) { File.WriteAllText(file, text); return true; }
    }

    internal sealed class TestPainter : IDrawCanvasPainter
    {
        public SelectedColor StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
        public SelectedColor FillColor { get; set; }
        public LineJoin LineJoin { get; set; }
        public float MiterLimit { get; set; }
        public bool AntiAlias { get; set; }
        public BlendMode BlendMode { get; set; }
        public LineDrawMode LineDrawMode { get; set; }
        public float Opacity { get; set; }
    }

    /// <summary>
    /// Canvas over a pinned managed pixel buffer (R,G,B,A, stride Width * 4): Invalidate gathers the dirty rect, Flush reports it
    /// </summary>
    internal sealed class TestCanvas : IDrawCanvas
    {
        private int left = int.MaxValue, top = int.MaxValue, right, bottom;

        public readonly Color[] Pixels;

        public TestCanvas(int width, int height, Color fill)
        {
            Width = width;
            Height = height;
            Pixels = GC.AllocateArray<Color>(width * height, true);
            Array.Fill(Pixels, fill);
            UniqueId = Guid.NewGuid().ToString("N");
        }

        public Color[] Snapshot() => Pixels.ToArray();
        public IntPtr LockBytes() => Marshal.UnsafeAddrOfPinnedArrayElement(Pixels, 0);
        public void UnlockBytes() { }
        public void Invalidate() => Invalidate(0, 0, Width, Height);

        public void Invalidate(int x, int y, int w, int h)
        {
            left = Math.Min(left, x);
            top = Math.Min(top, y);
            right = Math.Max(right, x + w);
            bottom = Math.Max(bottom, y + h);
        }

        public void Flush()
        {
            if (right > left && bottom > top)
            {
                RectChanged?.Invoke(this, left, top, right - left, bottom - top);
            }
            left = top = int.MaxValue;
            right = bottom = 0;
        }

        public void DrawViews(IEnumerable<object> views, object scrollView) => throw new NotSupportedException();
        public void DrawCanvas(IDrawCanvas canvas, RectangleF sourceRect, RectangleF destRect) => throw new NotSupportedException();
        public void DrawCanvas(IDrawCanvas canvas, IAlphaMask mask, float x, float y) => throw new NotSupportedException();
        public void DrawMask(IAlphaMask mask, float x, float y, Rectangle? clipRect) => throw new NotSupportedException();
        public void DrawMask(IAlphaMask mask, RectangleF destRect) => throw new NotSupportedException();
        public void AddCircle(float centerX, float centerY, float radius, LineDrawMode mode, bool flush) => throw new NotSupportedException();
        public void AddCircles(ICollection<CircleF> circles, LineDrawMode mode, bool flush) => throw new NotSupportedException();
        public void StartPath() => throw new NotSupportedException();
        public void AddStraightLine(float x, float y) => throw new NotSupportedException();
        public void AddQuadCurve(float cx, float cy, float x, float y) => throw new NotSupportedException();
        public void AddCurve(float cp1x, float cp1y, float cp2x, float cp2y, float x, float y) => throw new NotSupportedException();
        public void MoveTo(float x, float y) => throw new NotSupportedException();
        public void ResetPath() => throw new NotSupportedException();
        public void EndPath() => throw new NotSupportedException();
        public void PathCopy(bool cut, bool save) => throw new NotSupportedException();

        public IDrawCanvasPainter Painter { get; set; }
        public int Width { get; }
        public int Height { get; }
        public string UniqueId { get; }
        public bool PathIsBuffered { get; set; }
        public event CanvasRectInvalidatedDelegate RectChanged;
    }
}
