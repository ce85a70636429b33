// Stands in for Java.IO.File, Java.Net.URI, Java.Nio.ByteBuffer and Android.Runtime (JniHandleOwnership, ResourceIdManager, JavaCast): a File is a path on the host's disk; a ByteBuffer wraps a byte array.
using System;
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";

        public File(string pathname) { Path = pathname; }
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent, child); }
        public File(File parent, string child) : this(parent.Path, child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public bool IsDirectory => Directory.Exists(Path);
        public long Length() => System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;

        public bool Mkdirs()
        {
            if (Directory.Exists(Path)) { return false; }
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
            if (Directory.Exists(Path) && Directory.GetFileSystemEntries(Path).Length == 0) { Directory.Delete(Path); return true; }
            return false;
        }

        public Java.Net.URI ToURI() => new Java.Net.URI("file:" + AbsolutePath + (IsDirectory && !AbsolutePath.EndsWith("/") ? "/" : string.Empty));
        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Java.Net
{
    public class URI : Java.Lang.Object
    {
        private readonly string text;
        public URI(string text) { this.text = text; }
        /// <summary>
        /// Only spaces are escaped here, whereas Java's toASCIIString escapes every character that
        /// is not ASCII and every other character a URI may not contain.
        /// </summary>
        public string ToASCIIString() => string.Join("/", text.Split('/')).Replace(" ", "%20");
        public override string ToString() => text;
    }
}

namespace Java.Security { internal static class Namespace { } }
namespace Java.Nio.Channels { internal static class Namespace { } }

namespace Java.Nio
{
    public class Buffer : Java.Lang.Object
    {
        public int Capacity { get; protected set; }
        public int Position { get; protected set; }
    }

    public sealed class ByteOrder : Java.Lang.Object
    {
        public static ByteOrder NativeOrder() => new ByteOrder();
    }

    public class ByteBuffer : Buffer
    {
        public ByteBuffer(byte[] array) { Array = array; Capacity = array.Length; }
        public byte[] Array { get; }
        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);
        public static ByteBuffer AllocateDirect(int capacity) => new ByteBuffer(new byte[capacity]);
        /// <summary>
        /// The byte order is ignored here, whereas Java sets the buffer's byte order.
        /// </summary>
        public ByteBuffer Order(ByteOrder order) => this;
        /// <summary>
        /// The float buffer gets a new zeroed array of Capacity / 4 floats that does not share the
        /// byte array, so writes to it never reach Array, whereas Java's view shares the bytes.
        /// </summary>
        public FloatBuffer AsFloatBuffer() => new FloatBuffer(new float[Capacity / 4]);
        public ByteBuffer Rewind() { Position = 0; return this; }
    }

    public class FloatBuffer : Buffer
    {
        public FloatBuffer(float[] array) { Array = array; Capacity = array.Length; }
        public float[] Array { get; }
        public FloatBuffer Put(float[] src) { System.Array.Copy(src, 0, Array, Position, src.Length); Position += src.Length; return this; }
        public FloatBuffer Rewind() { Position = 0; return this; }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    /// <summary>Resource ids are final in the app's Resource class; nothing to update.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; }
        public string Name { get; }
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this object instance) where TResult : class => instance as TResult;
    }
}
