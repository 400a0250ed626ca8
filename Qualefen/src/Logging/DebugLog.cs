/*
 * Formats each log call as a single line and writes it through the inherited WriteLine, prefixed
 * with the severity or an exception label.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Qualefen.Extensions;

namespace Qualefen.Logging
{
    public class DebugLog
        : DebugLoggerBase, ILog
    {
        public void Log(
            LogSeverity severity,
            [Localizable(false)] string message,
            [CallerMemberName] string source = null)
        {
            // Source defaults to the calling member's name, so a warning "disk full" logged from
            // Save prints "Warning: Save - disk full".
            WriteLine($"{severity}: {source} - {message}");
        }

        public void LogException(Exception exception)
        {
            WriteLine($"Exception: {exception}");
        }

        public void LogCriticalException(Exception exception)
        {
            WriteLine($"Critical Exception: {exception}");
        }
    }
}
