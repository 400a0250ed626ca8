using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Qualefen.Extensions;

namespace Qualefen.Logging
{
    /// <summary>
    /// Null implementation of <see cref="ILog"/>. All calls to the interface methods result in NoOps.
    /// </summary>
    /// <seealso cref="ILog" />
    public class NullLog
        : ILog
    {
        /// <summary>
        /// Every call is ignored and nothing is checked, so null arguments do not throw.
        /// </summary>
        public void Log(LogSeverity severity, [Localizable(false)] string message, [CallerMemberName] string? source = null)
        {
        }

        public void LogException(Exception exception)
        {
        }

        public void LogCriticalException(Exception exception)
        {
        }
    }
}
