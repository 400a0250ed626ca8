using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Qualefen.Extensions;

namespace Qualefen.Logging
{
    /// <summary>
    /// Aggregation of <see cref="ILog"/> and <see cref="IEventLog"/> instances into a single log instance.
    /// All instance will recieve a call to log messages.
    /// </summary>
    /// <remarks>Do not use with <see cref="Qualefen.Services.LoggerService"/> as this will lead to circular dependencies.</remarks>
    public sealed class CombinedLogger
        : ILogger
    {
        private readonly List<ILog> m_logs;
        private readonly List<IEventLog> m_eventLogs;

        /// <summary>Aggregate multiple logger types into a single instance.</summary>
        /// <param name="logs">Instances of <see cref="ILog"/>s.</param>
        /// <param name="eventLogs">Instances of <see cref="IEventLog"/>s.</param>
        public CombinedLogger(IEnumerable<ILog> logs, IEnumerable<IEventLog> eventLogs)
        {
            // Both sequences are copied once here, so later changes to the source collections are
            // not seen.
            m_logs = logs.ThrowIfNull(nameof(logs)).ToList();
            m_eventLogs = eventLogs.ThrowIfNull(nameof(eventLogs)).ToList();
        }

        /// <summary>
        /// Messages and exceptions go only to the ILog instances, and events go only to the
        /// IEventLog instances. If one log throws, the logs after it do not receive the call.
        /// </summary>
        public void Log(LogSeverity severity, [Localizable(false)] string message, [CallerMemberName] string source = null)
        {
            foreach (var log in m_logs)
            {
                log.Log(severity, message, source);
            }
        }

        public void LogException(Exception exception)
        {
            foreach (var log in m_logs)
            {
                log.LogException(exception);
            }
        }

        public void LogCriticalException(Exception exception)
        {
            foreach (var log in m_logs)
            {
                log.LogCriticalException(exception);
            }
        }

        public void LogEvent([Localizable(false)] string name, IReadOnlyDictionary<string, string> properties = null)
        {
            foreach (var eventLog in m_eventLogs)
            {
                eventLog.LogEvent(name, properties);
            }
        }
    }
}
