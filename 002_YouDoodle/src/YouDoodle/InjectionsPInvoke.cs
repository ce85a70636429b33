/*
 * Native interop: Unix permission bits for chmod's mode argument, plus P/Invoke declarations for
 * libc memcpy and chmod. Bits combine with bitwise OR, e.g. S_IRWXU | S_IRGRP | S_IROTH = 448 + 32
 * + 4 = 484, which is octal 0744.
 */
using Android.Runtime;
using System;
using System.Runtime.InteropServices;

namespace com.digitalruby.youdoodle
{
    public static class InjectionsPInvoke
    {
        // from stat.h on mac
        public const int S_IRWXU = 448;
        /// <summary>
        /// Each owner, group and other triple forms one octal digit, and each RWX constant is the
        /// sum of its three bits, e.g. 256 + 128 + 64 = 448.
        /// </summary>
        public const int S_IRUSR = 256;
        public const int S_IWUSR = 128;
        public const int S_IXUSR = 64;
        public const int S_IRWXG = 56;
        public const int S_IRGRP = 32;
        public const int S_IWGRP = 16;
        public const int S_IXGRP = 8;
        public const int S_IRWXO = 7;
        public const int S_IROTH = 4;
        public const int S_IWOTH = 2;
        public const int S_IXOTH = 1;

        // memcpy
        // http://www.mono-project.com/docs/advanced/pinvoke/dllimport/
        // http://man7.org/linux/man-pages/man3/memcpy.3.html
        [DllImport("libc", EntryPoint = "memcpy")]
        public static extern /* void * */ IntPtr memcpy(
                   /* void */ IntPtr dest,         // void *dest
                   /* void */ IntPtr src,          // const void *src
                   UInt32 count);               // size_t n
        /// <summary>
        /// The mode is built from the bits above, and POSIX chmod returns 0 on success and -1 on
        /// failure.
        /// </summary>
        [DllImport("c", EntryPoint = "chmod")]
        public static extern int chmod(string path, int mode);
    }
}
