/*
 * Computes the log file locations once, under a subdirectory of the device's app data directory,
 * and can copy the current log to an archive file.
 */
using GalriRa.DataAccess;
using Qualefen.Extensions;
using System;
using System.IO;

namespace GalriRa.Apps.Logging
{
	public class LoggingStorageProvider : ILoggingStorageProvider
	{
		#region Constructors

		public LoggingStorageProvider(IDeviceStorageProvider deviceStorageProvider, string logFileName = "app.log", string archivedLogFilePathFormat = "app.{###}.log", string archivedLogFileName = "app.previous.log", string loggingSubDirectory = "logs")
		{
			m_deviceStorageProvider = deviceStorageProvider ?? throw new ArgumentNullException(nameof(deviceStorageProvider));

			// Each name must be non-blank, so every path below has a real file or folder
			// component.
			logFileName.ThrowIfNullOrWhiteSpace(nameof(logFileName));
			archivedLogFilePathFormat.ThrowIfNullOrWhiteSpace(nameof(archivedLogFilePathFormat));
			archivedLogFileName.ThrowIfNullOrWhiteSpace(nameof(archivedLogFileName));
			loggingSubDirectory.ThrowIfNullOrWhiteSpace(nameof(loggingSubDirectory));

			// With app data at /data and the defaults, the paths are /data/logs/app.log,
			// /data/logs/app.{###}.log and /data/logs/app.previous.log.
			LogDirectory = Path.Combine(m_deviceStorageProvider.AppDataDirectory, loggingSubDirectory);
			LogFilePath = Path.Combine(LogDirectory, logFileName);
			// FileLogger hands this pattern to NLog through the global diagnostics context.
			ArchivedLogFilePathFormat = Path.Combine(LogDirectory, archivedLogFilePathFormat);
			ArchivedLogFilePath = Path.Combine(LogDirectory, archivedLogFileName);
		}

		#endregion Constructors

		#region Properties

		public string LogDirectory { get; }
		public string LogFilePath { get; }
		public string ArchivedLogFilePathFormat { get; }

		public string ArchivedLogFilePath { get; }

		#endregion Properties

		#region Methods

		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public bool ArchivePreviousLogFile()
		{
			var result = false;
			// Returns false when no current log exists.
			if (File.Exists(LogFilePath))
			{
				try
				{
					// Overwrites any earlier archive; the listed I/O and argument exceptions turn
					// into a false result, while others propagate.
					File.Copy(LogFilePath, ArchivedLogFilePath, true);
					result = true;
				}
#pragma warning disable CA1031 // Do not catch general exception types
				catch (Exception ex) when (
					/* Thrown by File.Copy */
					 ex is UnauthorizedAccessException ||
					 ex is ArgumentException ||
					 ex is PathTooLongException ||
					 ex is DirectoryNotFoundException ||
					 ex is FileNotFoundException ||
					 ex is IOException ||
					 ex is NotSupportedException)
				{
				}
			}
#pragma warning restore CA1031 // Do not catch general exception types

			return result;
		}

		#endregion Methods

		#region Fields

		private readonly IDeviceStorageProvider m_deviceStorageProvider;

		#endregion Fields
	}
}
