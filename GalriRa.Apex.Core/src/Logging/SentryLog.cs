/*
 * Forwards log calls to a Sentry hub: messages become breadcrumbs with a level mapped from their
 * severity, handled exceptions become warning breadcrumbs carrying the stack trace, and critical
 * exceptions are captured as full Sentry events.
 */
namespace GalriRa.Apex.Core.Logging;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Qualefen.Extensions;
using Qualefen.Logging;
using Sentry;

/// <inheritdoc cref="ILog" />
public class SentryLog(IHub sentryHub) : ILog
{
    private readonly IHub m_sentryHub = sentryHub.ThrowIfNull();

    /// <summary>
    /// LogSeverity.Critical maps to Fatal. A severity missing from this map throws
    /// KeyNotFoundException in Log.
    /// </summary>
    private readonly IReadOnlyDictionary<LogSeverity, BreadcrumbLevel> m_severityMap =
        new Dictionary<LogSeverity, BreadcrumbLevel>
        {
            { LogSeverity.Debug, BreadcrumbLevel.Debug },
            { LogSeverity.Information, BreadcrumbLevel.Info },
            { LogSeverity.Warning, BreadcrumbLevel.Warning },
            { LogSeverity.Error, BreadcrumbLevel.Error },
            { LogSeverity.Critical, BreadcrumbLevel.Fatal },
        };

    /// <inheritdoc />
    public void Log(
        LogSeverity severity,
        [Localizable(false)] string message,
        [CallerMemberName] string? source = null)
    {
        // Debug messages are dropped before the severity map lookup, so they never reach Sentry.
        if (severity == LogSeverity.Debug)
        {
            return;
        }

        // The caller name prefixes the text, e.g. source Save with message done gives "[Save]:
        // done"; a null source falls back to a fixed placeholder.
        m_sentryHub.AddBreadcrumb(
            $"[{source ?? "UnknownCallerMember"}]: {message}",
            "log",
            level: m_severityMap[severity]);
    }

    /// <inheritdoc />
    public void LogCriticalException(Exception exception)
    {
        m_sentryHub.CaptureException(exception);
    }

    /// <inheritdoc />
    public void LogException(Exception exception)
    {
        // A null stack trace, as on an exception that was never thrown, is stored as the text
        // none.
        m_sentryHub.AddBreadcrumb(
            $"{exception.GetType()}: {exception.Message}",
            "log exception",
            data: new Dictionary<string, string>
            {
                { "stack", exception.StackTrace ?? "none" },
            },
            level: BreadcrumbLevel.Warning);
    }
}
