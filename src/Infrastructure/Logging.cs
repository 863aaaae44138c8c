using System;
using System.IO;

namespace Brilerel.Infrastructure
{
    /// <summary>
    /// Appends timestamped lines to Brilerel.log beside the running program; calls from several
    /// threads are written one at a time.
    /// </summary>
    public static class Logging
    {
        static readonly object SyncRoot = new object();

        static readonly string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Brilerel.log");

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", string.Format(format, args));
        }

        static void Write(string level, string message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + message + Environment.NewLine;
            lock (SyncRoot)
            {
                try
                {
                    File.AppendAllText(LogFile, line);
                }
                catch (IOException)
                {
                    // A log that cannot be written must not stop the caller.
                }
            }
        }
    }
}
