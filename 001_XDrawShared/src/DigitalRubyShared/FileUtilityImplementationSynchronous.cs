/*
 * Implements IFileInterface by passing each call straight to System.IO's File, Directory, Path and
 * FileInfo, with no buffering or threading of its own. Register installs an instance into
 * FileUtility, so other code reaches these methods through FileUtility. Text reads and writes use
 * FileUtility's UTF-8 encoding without a byte order mark.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DigitalRubyShared
{
    public class FileUtilityImplementationSynchronous : IFileInterface
    {
        public bool FileExists(string file)
        {
            return File.Exists(file);
        }

        public Stream OpenFile(string file, FileAccess access)
        {
            // FileAccess here is the interface's own enum, not System.IO's. ReadOnly and WriteOnly
            // get their own streams, and any other value opens the file for read and write with
            // FileMode.Open, which throws if the file is missing. File.OpenWrite creates a missing
            // file but does not truncate an existing one.
            if (access == FileAccess.ReadOnly)
            {
                return File.OpenRead(file);
            }
            else if (access == FileAccess.WriteOnly)
            {
                return File.OpenWrite(file);
            }
            return File.Open(file, FileMode.Open, System.IO.FileAccess.ReadWrite);
        }

        public Stream CreateFile(string file)
        {
            // File.Delete does nothing when the file does not exist, so this call also works for
            // brand new files.
            DeleteFile(file);
            return File.Create(file);
        }

        public void MoveFile(string source, string destination)
        {
            File.Move(source, destination);
        }

        public void DeleteFile(string file)
        {
            File.Delete(file);
        }

        public bool FolderExists(string folder)
        {
            return Directory.Exists(folder);
        }

        public void CreateFolder(string folder)
        {
            Directory.CreateDirectory(folder);
        }

        public void DeleteFolder(string folder, bool recursive)
        {
            Directory.Delete(folder, recursive);
        }

        public string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        public long GetFileLength(string file)
        {
            return new FileInfo(file).Length;
        }

        public IEnumerable<string> GetFilesInFolder(string folder, string pattern, bool recursive)
        {
            // An iterator body does not run until the caller starts enumerating, so a missing
            // folder throws at the first MoveNext, not at this call.
            var files = from f in new DirectoryInfo(folder).EnumerateFiles(pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly) select f.FullName;
            foreach (var file in files)
            {
                yield return file;
            }
        }

        public string ReadAllText(string file)
        {
            return File.ReadAllText(file, FileUtility.UTF8EncodingNoBOM);
        }

        public bool WriteAllText(string file, string text)
        {
            File.WriteAllText(file, text, FileUtility.UTF8EncodingNoBOM);
            // Always returns true, because any failure surfaces as an exception from
            // File.WriteAllText.
            return true;
        }

        public static void Register()
        {
            // The second argument is the user's personal folder path from
            // Environment.GetFolderPath.
            FileUtility.Register(new FileUtilityImplementationSynchronous(), Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }
    }
}
