using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Cyrofen.Utilities
{
    /// <summary>
    /// Appends time-stamped lines to a log file in the user's temp folder. Safe to call from
    /// parallel loaders.
    /// </summary>
    public static class Logger
    {
        private static readonly object m_Lock = new object();
        private static readonly string m_LogPath = Path.Combine(Path.GetTempPath(), "Cyrofen.Providers.log");

        /// <summary>
        /// Per thread, because a start and its end are logged by the same thread around one call.
        /// </summary>
        [ThreadStatic]
        private static Stopwatch m_Watch;

        public static void Log(string text)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, text, Environment.NewLine);
            lock (m_Lock)
            {
                try
                {
                    File.AppendAllText(m_LogPath, line);
                }
                catch (IOException)
                {
                    // Another process holds the file: the line is dropped.
                }
            }
        }

        public static void LogStartTime(string text)
        {
            m_Watch = Stopwatch.StartNew();
            Log(text);
        }

        /// <summary>
        /// Logs the text with the time elapsed since this thread's last LogStartTime.
        /// </summary>
        public static void LogEndTime(string text)
        {
            Log(m_Watch == null ? text : string.Format("{0} ({1} ms)", text, m_Watch.ElapsedMilliseconds));
        }
    }
}
