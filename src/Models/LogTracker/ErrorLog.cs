/*
 * Appends timestamped messages to a daily text file in a Log folder beside the application. Every
 * failure is swallowed, so logging never throws into the caller.
 */
using System;
using System.IO;

namespace DorvoTor.Models.LogTracker
{
    public static class ErrorLog
    {
        private static readonly object sync = new object();

        public static void WriteLog(string message)
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(folder);
                // The lock stops concurrent writers in this process from interleaving their
                // appends to the same file.
                lock (sync)
                {
                    File.AppendAllText(Path.Combine(folder, "ErrorLog_" + DateTime.Today.ToString("yyyyMMdd") + ".txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " : " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
