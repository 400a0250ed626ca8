using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Qualefen.Logging {
	/// <summary>
	/// Represents a facility for logging messages and errors.
	/// </summary>
	public interface ILog {
		/// <summary>
		/// Logs a message.
		/// </summary>
		/// <param name="severity">The severity of the messages to log.</param>
		/// <param name="message">The message to log.</param>
		/// <param name="source">The source of the message.</param>
		void Log(LogSeverity severity, [Localizable(false)] string message, [CallerMemberName] string source = null);
		/// <summary>
		/// Logs an exception that occurred during execution.
		/// </summary>
		/// <param name="exception">The exception to log that occurred during execution.</param>
		void LogException(Exception exception);
		/// <summary>
		/// Logs an exception that occurred during execution and the application
		/// is about to close.
		/// </summary>
		/// <param name="exception">The exception to log that occurred during execution.</param>
		void LogCriticalException(Exception exception);
	}
}
