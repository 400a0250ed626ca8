/*
 * Starts App Center analytics and crash reporting and attaches the files in the log directory to
 * crash reports. Start registers the attachment callback and chooses which services run; when App
 * Center asks for attachments, GetErrorAttachments reads each log file through
 * TryCreateTextAttachment and then lets subclasses add more through the protected hook. Dispose
 * clears the static callback so a disposed instance is no longer invoked.
 */
using Qualefen.Extensions;
using Qualefen.IO;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;

namespace GalriRa.Apps.Logging
{
	[ExcludeFromCodeCoverage]
	[Obsolete("AppCenter will be obsolete on 31/03/2025.")]
	public class AppCenterWrapper : IAppCenterWrapper
	{
		#region Fields

		private readonly ILoggingStorageProvider m_loggingStorageProvider;

		private readonly IFiles m_files;

		private bool m_isDisposed;

		private const string s_mimeType = "text/plain";

		#endregion Fields

		#region Constructors

		public AppCenterWrapper(ILoggingStorageProvider loggingStorageProvider, IFiles files)
		{
			m_loggingStorageProvider = loggingStorageProvider ?? throw new ArgumentNullException(nameof(loggingStorageProvider));
			m_files = files ?? throw new ArgumentNullException(nameof(files));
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
			// The non-short-circuit & still acts as a plain both-true check; setting the flag
			// makes a second Dispose a no-op.
			if (!m_isDisposed & disposing)
			{
				m_isDisposed = true;
				Crashes.GetErrorAttachments = null;
			}
		}

		public void Start(string appSecret, bool trackAnalytics = true, bool trackCrashes = true)
		{
			// The callback is set before AppCenter.Start so it is already in place once the crash
			// service begins.
			Crashes.GetErrorAttachments = GetErrorAttachments;

			var trackableTypes = new List<Type>(2);

			if (trackAnalytics)
				trackableTypes.Add(typeof(Analytics));

			if (trackCrashes)
				trackableTypes.Add(typeof(Crashes));

			// With both flags false the array is empty and no service type is passed.
			AppCenter.Start(appSecret, trackableTypes.ToArray());
		}

		public void TrackEvent(string name, IDictionary<string, string> properties = null)
			=> Analytics.TrackEvent(name, properties);

		/// <summary>
		/// The returned task is not awaited here; callers that need completion use SetEnabledAsync.
		/// </summary>
		public void SetEnabled(bool enabled)
			=> AppCenter.SetEnabledAsync(enabled);

		public Task SetEnabledAsync(bool enabled)
			=> AppCenter.SetEnabledAsync(enabled);

		private Collection<ErrorAttachmentLog> GetErrorAttachments(ErrorReport report)
		{
			var errorAttachmentLogs = new Collection<ErrorAttachmentLog>();
			try
			{
				// A failure while listing the directory ends the loop but keeps the attachments
				// already gathered.
				foreach (var logFilePath in Directory.EnumerateFiles(m_loggingStorageProvider.LogDirectory))
				{
					(var success, var errorAttachmentLog) = TryCreateTextAttachment(logFilePath);
					if (success)
					{
						errorAttachmentLogs.Add(errorAttachmentLog);
					}
				}
			}
#pragma warning disable CA1031 // Do not catch general exception types
			catch (Exception)
			{
				// We have no other communication facilities, so just do nothing.
			}
#pragma warning restore CA1031 // Do not catch general exception types

			GetErrorAttachments(errorAttachmentLogs);
			return errorAttachmentLogs;
		}

		/// <summary>
		/// Returns (false, null) when the file is absent or cannot be read, while a null or blank
		/// path throws instead. Each file is sent as text/plain whatever its contents.
		/// </summary>
		protected (bool success, ErrorAttachmentLog result) TryCreateTextAttachment(string filePath)
		{
			filePath.ThrowIfNullOrWhiteSpace(nameof(filePath));

			ErrorAttachmentLog result = null;
			if (m_files.Exists(filePath))
			{
				try
				{
					var fileBytes = File.ReadAllBytes(filePath);
					result = ErrorAttachmentLog.AttachmentWithBinary(fileBytes, Path.GetFileName(filePath), s_mimeType);
				}
#pragma warning disable CA1031 // Do not catch general exception types
				catch (Exception)
				{
					// We have no other communication facilities, so just do nothing.
				}
#pragma warning restore CA1031 // Do not catch general exception types
			}

			return (result != null, result);
		}

		protected virtual void GetErrorAttachments(System.Collections.Generic.ICollection<ErrorAttachmentLog> errorAttachmentLogs)
		{
		}
		#endregion Methods
	}
}
