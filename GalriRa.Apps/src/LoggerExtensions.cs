/*
 * Logger extensions that record the user's outing selection as a named event and forward unhandled
 * exceptions to a logger that may be absent.
 */
namespace GalriRa.Apps
{
    using System;
    using System.Collections.Generic;
    using Qualefen.Logging;
    using DataAccess.Documents;
    using Persistence;

    public static class LoggerExtensions
    {
        /// <summary>
        /// The event carries the caller's source name and the ids of the primary and datum outings.
        /// A null outing gives a null property value, because the null-forgiving operator only
        /// silences the compiler warning.
        /// </summary>
        public static void LogOutingsSelectedForAnalysisEvent(this ILogger logger, IOuting? primaryOuting, IOuting? datumOuting, string sourceName)
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            logger.LogEvent("User Selected Outing", new Dictionary<string, string>
            {
                [s_source] = sourceName,
                [s_selectedPrimary] = primaryOuting?.Id.ToString()!,
                [s_selectedDatum] = datumOuting?.Id.ToString()!
            });
        }

        public static void TryLogUnhandledException(this ILogger? logger, Exception exception)
        {
            // The exception is checked before the logger, so a null exception throws even when
            // there is no logger. A null logger simply skips logging.
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            logger?.LogCriticalException(exception);
        }

        private const string s_source = "Source";
        private const string s_selectedPrimary = "Selected Primary";
        private const string s_selectedDatum = "Selected Datum";
    }
}
