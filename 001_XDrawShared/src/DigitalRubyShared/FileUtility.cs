using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace DigitalRubyShared
{
    /// <summary>
    /// File utility.
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// Null until Register runs; the wrapped calls below then fall into their catch and return
        /// false or null, while Combine has no catch and throws.
        /// </summary>
        private static IFileInterface i;

        /// <summary>
        /// Utf8 encoding without BOM.
        /// </summary>
        public static readonly Encoding UTF8EncodingNoBOM = new UTF8Encoding(false);

        /// <summary>
        /// Documents path
        /// </summary>
        public static string DocumentsPath { get; private set; }

        /// <summary>
        /// Register a file interface to be used for all IO. This code was written because WP8 absolutely
        /// positively refuses to give access to access the standard C# IO classes.
        /// </summary>
        /// <param name="i">Implementation or null to reset to standard IO.</param>
        /// <param name="documentsPath">Documents path to use - must not be null.</param>
        public static void Register(IFileInterface i, string documentsPath)
        {
            // Both null and empty are rejected, and every other path is built from DocumentsPath.
            if (string.IsNullOrEmpty(documentsPath))
            {
                throw new ArgumentException("documentsPath must not be null");
            }
            // A null implementation falls back to the standard System.IO one, so i is never null
            // after Register.
            FileUtility.i = i ?? new FileUtilityImplementationSynchronous();
            DocumentsPath = documentsPath;
            // The result is ignored. A documents folder that cannot be created does not stop
            // registration.
            FileUtility.CreateFolder(documentsPath);
        }

        /// <summary>
        /// Combine paths
        /// </summary>
        /// <param name="paths">Paths</param>
        /// <returns>Combined path</returns>
        public static string Combine(params string[] paths)
        {
            return i.Combine(paths);
        }

        /// <summary>
        /// Create a folder
        /// </summary>
        /// <param name="path">Path of folder to create</param>
        /// <returns>True if success, false otherwise</returns>
        public static bool CreateFolder(string path)
        {
            // Every failure, including a missing implementation, is reported as false rather than
            // thrown.
            try
            {
                i.CreateFolder(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Delete a folder
        /// </summary>
        /// <param name="path">Path of folder to deleted</param>
        /// <returns>True if success, false otherwise</returns>
        public static bool DeleteFolder(string path)
        {
            try
            {
                // Always recursive, so the whole subtree goes with the folder.
                i.DeleteFolder(path, true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Delete a file
        /// </summary>
        /// <param name="path">Path of file to delete</param>
        /// <returns>True if success, false otherwise</returns>
        public static bool DeleteFile(string path)
        {
            try
            {
                i.DeleteFile(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Move a file
        /// </summary>
        /// <param name="source">Source file</param>
        /// <param name="destination">Destination file</param>
        /// <param name="deleteDestination">True to delete destination if it exists, false otherwise</param>
        /// <returns>True if success, false otherwise</returns>
        public static bool MoveFile(string source, string destination, bool deleteDestination)
        {
            try
            {
                if (deleteDestination)
                {
                    // DeleteFile swallows its own failure, so a missing destination does not stop
                    // the move. A destination that could not be deleted shows up as a failed move
                    // instead.
                    DeleteFile(destination);
                }
                i.MoveFile(source, destination);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines if a folder exists
        /// </summary>
        /// <param name="folder">Folder to check</param>
        /// <returns>True if exists, false otherwise</returns>
        public static bool FolderExists(string folder)
        {
            try
            {
                // Any exception counts as "does not exist", so callers cannot tell an access error
                // from absence.
                return i.FolderExists(folder);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines if a file exists
        /// </summary>
        /// <param name="file">File to check</param>
        /// <returns>True if exists, false otherwise</returns>
        public static bool FileExists(string file)
        {
            try
            {
                return i.FileExists(file);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Create a file
        /// </summary>
        /// <param name="file">File path</param>
        /// <returns>Stream or null if can't be created</returns>
        public static Stream CreateFile(string file)
        {
            try
            {
                // Deleted first so the returned stream always starts empty rather than overwriting
                // an existing file in place.
                DeleteFile(file);
                return i.CreateFile(file);
            }
            catch
            {
                // Callers must check for null. A using block on the result still compiles, but
                // reads or writes will throw.
                return null;
            }
        }

        /// <summary>
        /// Open a file
        /// </summary>
        /// <param name="file">File</param>
        /// <returns>Stream or null if can't be opened</returns>
        public static Stream OpenFile(string file)
        {
            // Defaults to read and write, which needs the file to already exist.
            return OpenFile(file, FileAccess.ReadAndWrite);
        }

        /// <summary>
        /// Open a file
        /// </summary>
        /// <param name="file">File</param>
        /// <param name="access">File access</param>
        /// <returns>Stream or null if can't be opened</returns>
        public static Stream OpenFile(string file, FileAccess access)
        {
            try
            {
                return i.OpenFile(file, access);
            }
            catch
            {
                return null;
            }
        }
    }
}
