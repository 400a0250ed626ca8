using System.Collections.Generic;
using System.ComponentModel;

namespace Qualefen.Logging {
	/// <summary>
	/// Represents a facility for logging events.
	/// </summary>
	public interface IEventLog {
		/// <summary>
		/// Logs an event.
		/// </summary>
		/// <param name="name">The name of the event.</param>
		/// <param name="properties">The properties of the event.</param>
		void LogEvent([Localizable(false)] string name, IReadOnlyDictionary<string, string> properties = null);
	}
}
