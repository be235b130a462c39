using System;
using System.IO;

namespace Cyteno.CamProps.Helpers
{
    /// <summary>
    /// Appends time-stamped lines to a log file named after the application in LoggingDirectory.
    /// Logging never throws. A write that fails raises a first-chance exception, which App hands
    /// back to the logger, so a call made while writing returns at once instead of re-entering.
    /// </summary>
    public static class Logger
    {
        private static readonly Object s_lock = new Object();
        private static Boolean s_isWriting;

        public static Boolean IsLoggingEnabled { get; set; }

        public static String? LoggingDirectory { get; set; }

        /// <summary>
        /// Returns whether the line was written.
        /// </summary>
        public static Boolean Log(String message)
        {
            if (IsLoggingEnabled == false)
            {
                return false;
            }

            lock (s_lock)
            {
                if (s_isWriting == true)
                {
                    return false;
                }

                try
                {
                    s_isWriting = true;
                    String logFilePath = Path.Combine(LoggingDirectory ?? String.Empty, App.ApplicationName + ".log");
                    File.AppendAllText(logFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
                    return true;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    s_isWriting = false;
                }
            }
        }

        public static Boolean Log(Exception exception)
        {
            return Log(exception.GetType().Name + ": " + exception.GetMessage());
        }

        public static Boolean LogFirstChanceException(Exception exception)
        {
            return Log("First chance exception " + exception.GetType().Name + ": " + exception.GetMessage());
        }
    }
}
