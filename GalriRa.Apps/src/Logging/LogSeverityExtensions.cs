/*
 * Maps the app's log severities onto NLog levels one to one; a severity missing from the table
 * makes the dictionary indexer throw KeyNotFoundException.
 */
using Qualefen.Logging;
using System.Collections.Generic;
using NLogLevel = NLog.LogLevel;

namespace GalriRa.Apps.Logging
{
	public static class LogSeverityExtensions
	{
		#region Fields

		private static IReadOnlyDictionary<LogSeverity, NLogLevel> s_logLevelConversion = new Dictionary<LogSeverity, NLogLevel>
		{
			{ LogSeverity.Critical, NLogLevel.Fatal },
			{ LogSeverity.Error, NLogLevel.Error },
			{ LogSeverity.Warning, NLogLevel.Warn },
			{ LogSeverity.Information, NLogLevel.Info },
			{ LogSeverity.Debug, NLogLevel.Debug },
		};

		#endregion Fields

		#region Methods

		public static NLogLevel ConvertToLogLevel(this LogSeverity logSeverity)
			=> s_logLevelConversion[logSeverity];

		#endregion Methods
	}
}
