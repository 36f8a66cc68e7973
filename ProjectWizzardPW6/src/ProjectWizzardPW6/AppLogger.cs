/*
 * Appends timestamped lines to a per-day log file under the local application data folder. The
 * class also acts as a Microsoft.Extensions.Logging ILogger that forwards every entry at any
 * level. Each write opens the file in append mode, writes, flushes and closes it under one static
 * lock, so no handle stays open between calls. CleanLogFilesOlderThan10Days deletes files in the
 * log folder that were created more than ten days ago.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALVAREN.ProjectWizzardPW6
{
    public class AppLogger : ILogger
    {
        /// <summary>
        /// Recomputed by every Open from the current date, so a write after midnight goes to the
        /// next day's file.
        /// </summary>
        private static string filename;
        private static StreamWriter logger;
        private static readonly object sync = new object();
        public static readonly string Vendor = "ZALVAREN";
        public static string filepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Vendor, "ProjectAssistant", "Log");

        public AppLogger()
        {
            
        }

        static void Open()
        {
            // Reset first, so a failed open leaves null and the caller returns without writing.
            logger = null;
            try
            {
                var date = DateTime.Now;

                // Month and day are not zero-padded: year Y, month 3, day 5 gives
                // "PW6Assi-Y-3-5.log".
                filename = "PW6Assi-" + date.Year + "-" + date.Month + "-" + date.Day + ".log";
                if (!Directory.Exists(filepath)) Directory.CreateDirectory(filepath);

                // Append mode keeps earlier lines of the same day.
                logger = new StreamWriter(Path.Combine(filepath, filename), true);
            }
            catch (Exception ex)
            {
                // Open failures are swallowed and the message is lost.
                var txt = ex.Message;
            }
            
        }

        public static void SetMessage(string message)
        {
            lock (sync)
            {
            Open();
            if (logger == null) return;
            
             var date = DateTime.Now;
            // Time is written as two-digit hours, minutes and seconds, so 9:05:07 gives "09:05:07
            // message".
            logger.WriteLine(date.Hour.ToString("D2") + ":" + date.Minute.ToString("D2") + ":" + date.Second.ToString("D2") + " " + message);
            logger.Flush(); 
            if (logger != null)
                logger.Close();
            }
        }

        /// <summary>
        /// A null or empty list returns without opening the file; otherwise all messages share one
        /// open and close, and each is stamped with its own time.
        /// </summary>
        public static void SetMessages(List<string> messages)
        {
            lock (sync)
            {
            if (messages != null && messages.Count > 0)
            { 
                Open();
                if (logger == null) return;

                foreach (var msg in messages)
                {
                    var date = DateTime.Now;
                    logger.WriteLine(date.Hour.ToString("D2") + ":" + date.Minute.ToString("D2") + ":" + date.Second.ToString("D2") + " " + msg);
                    logger.Flush();
                }
                if (logger != null)
                    logger.Close();
            }
            }
        }

          /// <summary>
          /// Log Daten werden nach 10 Tagen aktualisiert.
          /// </summary>
        public static void CleanLogFilesOlderThan10Days()
        {
            // A missing log folder means there is nothing to clean.
            var dir = new DirectoryInfo(filepath);
            if (dir.Exists)
            {
                try
                {
                    FileInfo[] files = dir.GetFiles();
                    var oldDate = DateTime.Now;
                    TimeSpan span = new TimeSpan(10, 0, 0, 0);
                    // The cutoff is exactly ten days before now. A file created ten days and one
                    // minute ago is deleted, while one created nine days and 23 hours ago is kept.
                    DateTime tenDaysAgo = oldDate.Subtract(span);

                    foreach (FileInfo file in files)
                    {
                        DateTime fdate = file.CreationTime;
                        var comp = fdate.CompareTo(tenDaysAgo);
                        if(comp < 0)
                        {
                            try
                            {
                                File.Delete(file.FullName);
                            }
                            catch(Exception ex1)
                            {
                                // Deletion failures are logged through SetMessage, which takes the
                                // lock itself; no lock is held during cleanup.
                                SetMessage(ex1.Message);
                                SetMessage("Error: AppLogger.CleanLogFilesOlderThan10Days() --> Alte Logdatei konnte nicht gelöscht werden!");
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Errors while listing the folder are swallowed.
                    var m = ex.Message;
                }
            }
        }

        /// <summary>
        /// Only the level and state.ToString() are written, as in "Warning: text". eventId,
        /// exception and formatter are not used.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            SetMessage(logLevel.ToString() + ": " + state.ToString());
        }

        /// <summary>
        /// Every level counts as enabled.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        /// <summary>
        /// Scopes are not supported; null is returned.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }
    }
}
