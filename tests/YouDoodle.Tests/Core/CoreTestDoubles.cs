/*
 * Maps every IFileInterface call straight to the matching System.IO call, so CoreRulesTests can
 * register FileUtility against the real disk in a temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DigitalRubyShared;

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
        /// <summary>
        /// The recursive flag picks between AllDirectories and TopDirectoryOnly.
        /// </summary>
        public IEnumerable<string> GetFilesInFolder(string folder, string pattern, bool recursive) =>
            Directory.GetFiles(folder, pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        public bool FileExists(string file) => File.Exists(file);
        public long GetFileLength(string file) => new FileInfo(file).Length;
        /// <summary>
        /// File.Create truncates an existing file.
        /// </summary>
        public Stream CreateFile(string file) => File.Create(file);
        /// <summary>
        /// ReadOnly opens for reading; any other access opens an existing file for read and write,
        /// and File.Open throws if it is missing.
        /// </summary>
        public Stream OpenFile(string file, DigitalRubyShared.FileAccess access) =>
            access == DigitalRubyShared.FileAccess.ReadOnly ? File.OpenRead(file) : File.Open(file, FileMode.Open, System.IO.FileAccess.ReadWrite);
        public void MoveFile(string source, string destination) => File.Move(source, destination);
        public void DeleteFile(string file) => File.Delete(file);
        public string ReadAllText(string file) => File.ReadAllText(file);
        /// <summary>
        /// Always returns true; a failed write throws instead of returning false.
        /// </summary>
        public bool WriteAllText(string file, string text) { File.WriteAllText(file, text); return true; }
    }
}
