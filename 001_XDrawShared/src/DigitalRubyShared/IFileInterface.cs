/*
 * Gathers every file and folder operation behind one interface, so each platform can supply its
 * own file system. Paths are built with Combine. Files are reached as streams, by length and
 * existence checks, or as whole texts.
 */
using System.Collections.Generic;
using System.IO;

namespace DigitalRubyShared
{
    /// <summary>
    /// File system implementation used by FileUtility
    /// </summary>
    public interface IFileInterface
    {
        string Combine(params string[] paths);
        void CreateFolder(string folder);
        void DeleteFolder(string folder, bool recursive);
        bool FolderExists(string folder);
        IEnumerable<string> GetFilesInFolder(string folder, string pattern, bool recursive);
        bool FileExists(string file);
        long GetFileLength(string file);
        Stream CreateFile(string file);
        Stream OpenFile(string file, FileAccess access);
        void MoveFile(string source, string destination);
        void DeleteFile(string file);
        string ReadAllText(string file);
        bool WriteAllText(string file, string text);
    }
}
