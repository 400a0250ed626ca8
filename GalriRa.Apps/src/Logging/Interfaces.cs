/*
 * Logging contracts: an obsolete analytics wrapper, file loggers including a buffering variant, a
 * file log that reports whether it is enabled, and a provider of log file locations that can
 * archive the previous log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Logging;

namespace GalriRa.Apps.Logging
{
    [Obsolete("AppCenter will be obsolete on 31/03/2025.")]
    public interface IAppCenterWrapper
    {
        /// <summary>
        /// Browsable(false) hides these members from designer and property-grid listings; it does
        /// not change how they can be called.
        /// </summary>
        [Browsable(false)]
        void Start(string appSecret, bool trackAnalytics = true, bool trackCrashes = true);

        [Browsable(false)]
        void TrackEvent(string name, IDictionary<string, string> properties = null);

        [Browsable(false)]
        void SetEnabled(bool enabled);

        [Browsable(false)]
        Task SetEnabledAsync(bool enabled);
    }

    public interface IBufferingFileLogger : IFileLogger
    {
        void Flush(IFileLogger logger);
    }

    public interface IFileLog : ILog, System.IDisposable
    {
        void Initialize(System.Threading.CancellationToken cancellationToken = default);

        bool IsEnabled { get; }
    }

    public interface IFileLogger
    {
        void Initialize();
        
        /// <summary>
        /// Localizable(false) marks the message text as not meant for translation.
        /// </summary>
        void Log(LogSeverity severity, [Localizable(false)] string message);
        
        void LogError(Exception exception);
        
        void LogFatal(Exception exception);

        /// <summary>
        /// Returns an IDisposable, so a pause can be scoped with a using block.
        /// </summary>
        IDisposable EnterPause();
    }

    public interface ILoggingStorageProvider
    {
        string LogDirectory { get; }

        string LogFilePath { get; }

        string ArchivedLogFilePathFormat { get; }

        string ArchivedLogFilePath { get; }

        bool ArchivePreviousLogFile();
    }
}
