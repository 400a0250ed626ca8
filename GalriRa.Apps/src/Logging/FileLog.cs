/*
 * Routes application logging according to the tracking-consent setting. Until consent is known,
 * messages go to a buffering logger; once consent is given, UpdateFileLogger initializes the
 * persistent logger, replays the buffer into it and switches to it; without consent, logging
 * becomes a no-op and the buffer is dropped. Initialize must run first to read the settings and
 * subscribe to their changes. A reader-writer lock lets many threads log at once, while switching
 * the active logger takes exclusive access.
 */
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using Autofac.Features.OwnedInstances;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GalriRa.Apps.Logging
{
	public class FileLog : IFileLog
	{
		#region Fields

		private readonly ICancellationSynchronizer m_cancellationSynchronizer;

		private readonly Lazy<IAppSettingsService> m_appSettingsService;

		private readonly Lazy<IFileLogger> m_persistentFileLogger;
		private readonly Owned<IReaderWriterLockSlim> m_fileLoggerLock;

		private IAppSetting<LogSeverity> m_maximumLogLevelSetting;

		private IAppSetting<bool> m_trackingConsentGivenSetting;

		private Lazy<IFileLogger> m_activeFileLogger;
		private Lazy<IBufferingFileLogger> m_bufferingLogger;

		/// <summary>
		/// Volatile so logging threads see a new level without taking the lock; Information applies
		/// until Initialize reads the setting.
		/// </summary>
		private volatile LogSeverity m_maximumLogLevel = LogSeverity.Information;

		private bool m_isDisposed;
		private bool m_isInitialized;

		/// <summary>
		/// The message goes in slot 0 and the caller name in slot 1, so message "Started" from
		/// Initialize becomes "Source: Initialize | Started".
		/// </summary>
		private const string s_logMessageFormat = "Source: {1} | {0}";

		#endregion Fields

		#region Constructors

		public FileLog(
			Lazy<IAppSettingsService> appSettingsService,
			Func<ICancellationSynchronizer> cancellationSynchronizerFactory,
			Lazy<IFileLogger> fileLogger,
			Lazy<IBufferingFileLogger> bufferingFileLogger,
			Owned<IReaderWriterLockSlim> fileLoggerLock)
		{
			m_appSettingsService = appSettingsService.ThrowIfNull(nameof(appSettingsService));
			m_persistentFileLogger = fileLogger.ThrowIfNull(nameof(fileLogger));
			m_fileLoggerLock = fileLoggerLock.ThrowIfNull(nameof(fileLoggerLock));
			m_bufferingLogger = bufferingFileLogger.ThrowIfNull(nameof(bufferingFileLogger));
			m_cancellationSynchronizer = cancellationSynchronizerFactory.ThrowIfNull(nameof(cancellationSynchronizerFactory)).Invoke();

			// Reading this wrapper creates the shared buffering logger, which is what makes
			// IsValueCreated true for the later flush.
			m_activeFileLogger = new Lazy<IFileLogger>(() => bufferingFileLogger.Value, LazyThreadSafetyMode.PublicationOnly);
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
				// Handlers are attached only by Initialize, so detaching is skipped otherwise.
				if (m_isInitialized)
				{
					m_maximumLogLevelSetting.ValueChanged -= AppSetting_MaximumLogLevel_ValueChanged;
					m_trackingConsentGivenSetting.ValueChanged -= AppSetting_TrackingConsentGiven_ValueChanged;
				}
				m_fileLoggerLock.Dispose();
			}
		}

		public bool IsEnabled
		{
			get;
			private set;
		}

		public void Initialize(CancellationToken cancellationToken = default)
		{
			if (!m_isInitialized)
			{
				m_isInitialized = true;
				m_maximumLogLevelSetting = m_appSettingsService.Value.GetEnum<LogSeverity>(nameof(AppSettings.MaximumLogLevel));
				m_maximumLogLevel = m_maximumLogLevelSetting.Value;
				m_maximumLogLevelSetting.ValueChanged += AppSetting_MaximumLogLevel_ValueChanged;

				m_trackingConsentGivenSetting = m_appSettingsService.Value.GetBool(nameof(AppSettings.TrackingConsentGiven));
				m_trackingConsentGivenSetting.ValueChanged += AppSetting_TrackingConsentGiven_ValueChanged;

				UpdateFileLogger(m_trackingConsentGivenSetting.Value, cancellationToken);
			}
		}

		public void Log(LogSeverity severity, [Localizable(false)] string message, [CallerMemberName] string source = null)
		{
			// A message passes when its severity compares at or below the current maximum level.
			if (severity <= m_maximumLogLevel)
			{
				using (m_fileLoggerLock.Value.EnterRead())
				{
					// The null check covers the state after consent is refused, when there is no
					// active logger.
					m_activeFileLogger?.Value.Log(severity, string.Format(CultureInfo.InvariantCulture, s_logMessageFormat, message, source));
				}
			}
		}

		public void LogException(Exception exception)
		{
			exception.ThrowIfNull(nameof(exception));
			if (LogSeverity.Error <= m_maximumLogLevel)
			{
				using (m_fileLoggerLock.Value.EnterRead())
				{
					m_activeFileLogger?.Value.LogError(exception);
				}
			}
		}

		public void LogCriticalException(Exception exception)
		{
			exception.ThrowIfNull(nameof(exception));
			// Critical exceptions bypass the level filter.
			using (m_fileLoggerLock.Value.EnterRead())
			{
				m_activeFileLogger?.Value.LogFatal(exception);
			}
		}

		private void AppSetting_TrackingConsentGiven_ValueChanged(object sender, ValueChangedEventArgs<bool> e)
		{
			try
			{
				UpdateFileLogger(e.NewValue);
			}
			catch (OperationCanceledException)
			{
				// operation cancelled, we can just bail out then
			}
		}

		private void AppSetting_MaximumLogLevel_ValueChanged(object sender, ValueChangedEventArgs<LogSeverity> e)
		{
			m_maximumLogLevel = e.NewValue;
		}

		private void UpdateFileLogger(bool hasConsent, CancellationToken cancellationToken = default)
		{
			// Cancels the token source from any earlier update and creates a new one, which the
			// caller's token can also cancel.
			var cancellationTokenSource = m_cancellationSynchronizer.CancelAndCreate();

			cancellationToken.Register(cancellationTokenSource.Cancel);

			using (m_fileLoggerLock.Value.EnterWrite())
			{
				if (hasConsent)
				{
					if (!IsEnabled)
					{
						m_persistentFileLogger.Value.Initialize();
						IsEnabled = true;
					}

					// A cancelled token stops the switch after the persistent logger has been
					// initialized, leaving the buffer in place.
					cancellationToken.ThrowIfCancellationRequested();

					m_activeFileLogger = m_persistentFileLogger;
					// Buffered messages are replayed only if buffering actually started, and the
					// buffer is then dropped so a later consent change never replays it twice.
					if (m_bufferingLogger?.IsValueCreated == true)
					{
						m_bufferingLogger.Value.Flush(m_persistentFileLogger.Value);
						m_bufferingLogger = null;
					}
				}
				else
				{
					// Messages buffered so far are discarded.
					m_activeFileLogger = null;
					m_bufferingLogger = null;
				}
			}
		}
		#endregion Methods
	}
}
