using System.IO;

namespace DigitalRubyShared
{
    /// <summary>
    /// Logger
    /// </summary>
    public static class Logger
    {
        private static TextWriter logger;

        /// <summary>
        /// Write a line
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="format">Format</param>
        public static void WriteLine(string text, params object[] format)
        {
            // With no writer assigned, lines are silently dropped.
            if (logger != null)
            {
                // Locking the writer keeps concurrent callers from interleaving their output.
                lock (logger)
                {
                    logger.WriteLine(text, format);
                }
            }
        }
    }
}
