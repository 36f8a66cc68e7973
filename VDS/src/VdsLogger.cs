/*
 * Appends every log entry except level None as one timestamped line to a per-day file, through one
 * shared instance; the file name is taken from the clock at each write, so entries after midnight
 * open the next day's file.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;

namespace ZALVAREN.VDS
{
    /// <summary>The log of VDS: one file a day, VDS_yyyyMMdd.log in PathSettings.Paths.LogfilePath.</summary>
    public sealed class VdsLogger : ILogger
    {
        private static readonly object LockObject = new object();

        public static ILogger Logger { get; } = new VdsLogger();

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {logLevel}: {formatter(state, exception)}{(exception == null ? "" : " " + exception)}{Environment.NewLine}";
            // The lock keeps lines from concurrent threads of this process from interleaving in
            // the file.
            lock (LockObject)
            {
                File.AppendAllText(Path.Combine(PathSettings.Paths.LogfilePath, $"VDS_{DateTime.Now:yyyyMMdd}.log"), line);
            }
        }
    }
}
