// Replaces the maker's CommonService library (CommonService.LogHelper): appends time-stamped lines to a daily
// log file in a logs folder beside the running program.
using System;
using System.IO;

namespace CommonService
{
    public static class LogHelper
    {
        private static readonly object fileLock = new object();

        private static void Write(params string[] parts)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "logs");
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + string.Join(" ", parts) + Environment.NewLine;
            lock (fileLock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"), line);
            }
        }

        public static void Info(string msg)
        {
            Write(msg);
        }

        public static void Info(string title, string msg)
        {
            Write(title, msg);
        }

        public static void Info(string title, string method, string msg, string extra)
        {
            Write(title, method, msg, extra);
        }

        public static void InfoInterface(string title, string msg)
        {
            Write("[" + title + "]", msg);
        }
    }
}
