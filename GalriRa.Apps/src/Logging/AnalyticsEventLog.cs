/*
 * Passes named events with optional string properties straight to the app diagnostics service for
 * analytics tracking, adding no filtering or formatting of its own.
 */
using GalriRa.Apps.Services;
using Qualefen.Logging;
using System;
using System.Collections.Generic;

namespace GalriRa.Apps.Logging
{
	/// <summary>
	/// Forwards event information to analytics tracking.
	/// </summary>
	[Obsolete("AppCenter will be obsolete on 31/03/2025.")]
	public class AnalyticsEventLog : IEventLog
	{
		private readonly IAppDiagnosticsService m_appDiagnosticsService;

		public AnalyticsEventLog(IAppDiagnosticsService appDiagnosticsService)
		{
			// A missing service fails at construction instead of at the first event.
			m_appDiagnosticsService = appDiagnosticsService ?? throw new ArgumentNullException(nameof(appDiagnosticsService));
		}

		public void LogEvent(string name, IReadOnlyDictionary<string, string> properties = null)
			=> m_appDiagnosticsService.TrackEvent(name, properties);
	}
}
