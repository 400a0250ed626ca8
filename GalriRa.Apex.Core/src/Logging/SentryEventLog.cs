/*
 * Records named application events as Sentry breadcrumbs on the injected hub, passing the optional
 * property map as breadcrumb data, but drops events whose Setting property names a main window
 * coordinate or size.
 */
namespace GalriRa.Apex.Core.Logging;

using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Qualefen.Extensions;
using Qualefen.Logging;
using Sentry;

/// <inheritdoc cref="IEventLog" />
public class SentryEventLog(IHub sentryHub) : IEventLog
{
    private readonly IHub m_sentryHub = sentryHub.ThrowIfNull();

    /// <inheritdoc />
    public void LogEvent(
        [Localizable(false)] string name,
        IReadOnlyDictionary<string, string>? properties = null)
    {
        // Waste of telemetry
        if (properties != null
            && properties.TryGetValue("Setting", out string? SettingName)
            && SettingName is "MainWindowX" or "MainWindowY" or "MainWindowWidth" or "MainWindowHeight")
        {
            // Example: properties {Setting: MainWindowWidth} returns here, so no breadcrumb is
            // added.
            return;
        }

        m_sentryHub.AddBreadcrumb(
            name,
            "log event",
            data: (IDictionary<string, string>?)properties);
    }
}
