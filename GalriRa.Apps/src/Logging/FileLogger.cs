/*
 * Writes log messages to files through NLog. Initialize publishes the log paths to NLog's global
 * context and loads an XML configuration from an assembly resource; a logger is obtained only
 * after that succeeds, and until then every write is a no-op. EnterPause briefly disables NLog
 * through LogManager, and Dispose shuts the LogManager down.
 */
using GalriRa.Apps.Settings;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using NLog;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Xml;
using NLogConfig = NLog.Config;

namespace GalriRa.Apps.Logging
{
	/// <summary>
	/// Provides file based logging via the NLog library.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class FileLogger : IFileLogger
	{
		#region Fields

		private readonly Lazy<ILoggingStorageProvider> m_loggingStorageProvider;

		private readonly Lazy<IAssemblySettings> m_assemblySettings;

		private readonly IInterlocked m_interlocked;

		private readonly IReleaserFactory m_releaserFactory;

		private Logger m_logger;

		private bool m_isDisposed;

		private const string s_log = "Log";

		#endregion Fields

		#region Constructors

		public FileLogger(Lazy<ILoggingStorageProvider> loggingStorageProvider, Lazy<IAssemblySettings> assemblySettings, IInterlocked interlocked, IReleaserFactory releaserFactory)
		{
			m_loggingStorageProvider = loggingStorageProvider.ThrowIfNull(nameof(loggingStorageProvider));
			m_assemblySettings = assemblySettings.ThrowIfNull(nameof(assemblySettings));
			m_interlocked = interlocked.ThrowIfNull(nameof(interlocked));
			m_releaserFactory = releaserFactory.ThrowIfNull(nameof(releaserFactory));
		}

		#endregion Constructors

		#region Methods

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (!m_isDisposed & disposing)
			{
				m_isDisposed = true;
				LogManager.Shutdown();
			}
		}

		public void Initialize()
		{
			// Setup runs only when this gate reports success, so repeat calls do not reload the
			// configuration.
			if (m_interlocked.TryEnter())
			{
				// The paths are placed in the global context before the configuration loads so
				// that the configuration can refer to them by these names.
				GlobalDiagnosticsContext.Set("LogFilePath", m_loggingStorageProvider.Value.LogFilePath);
				GlobalDiagnosticsContext.Set("ArchivedLogFilePathFormat", m_loggingStorageProvider.Value.ArchivedLogFilePathFormat);
				using (var nlogConfigStream = m_assemblySettings.Value.GetNLogConfigResourceStream())
				{
					if (nlogConfigStream is not null)
					{
						try
						{
							// If loading throws a security or configuration exception, m_logger
							// stays null and all writes stay no-ops.
							using var nlogConfigXmlReader = XmlReader.Create(nlogConfigStream);
							LogManager.Configuration = new NLogConfig.XmlLoggingConfiguration(nlogConfigXmlReader);
							m_logger = LogManager.GetLogger(s_log);
						}
						catch (SecurityException) { }
						catch (NLogConfigurationException) { }
					}
				}
			}
		}

		public void Log(LogSeverity severity, [Localizable(false)] string message)
			=> m_logger?.Log(severity.ConvertToLogLevel(), message);

		public void LogError(Exception exception)
		{
			if (exception == null)
				throw new ArgumentNullException(nameof(exception));

			// The exception's Source is used as the message text.
			m_logger?.Error(exception, exception.Source);
		}

		public void LogFatal(Exception exception)
		{
			if (exception == null)
				throw new ArgumentNullException(nameof(exception));

			m_logger?.Fatal(exception, exception.Source);
		}

		public IDisposable EnterPause()
		{
			// Flushing before and after the marker makes pending output and the "Logging paused."
			// line reach the file before logging is disabled.
			LogManager.Flush();

			Log(LogSeverity.Information, "Logging paused.");
			LogManager.DisableLogging();

			LogManager.Flush();

			// Disposing the releaser re-enables logging before writing the restart marker, so that
			// marker is not suppressed.
			return m_releaserFactory.Create(() =>
			{
				LogManager.EnableLogging();
				Log(LogSeverity.Information, "Logging restarted.");
			});
		}
		#endregion Methods
	}
}
