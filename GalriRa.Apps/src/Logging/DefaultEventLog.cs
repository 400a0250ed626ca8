/*
 * Writes each event to the debug output as one line with its name, followed by one tab-indented
 * line per property when properties are given.
 */
using Qualefen.Extensions;
using Qualefen.Logging;
using System.Collections.Generic;

namespace GalriRa.Apps.Logging
{
	/// <summary>
	/// Forwards log information to the debug console.
	/// </summary>
	public class DefaultEventLog : DebugLoggerBase, IEventLog
	{
		#region Constructors

		public DefaultEventLog()
		{
		}

		#endregion Constructors

		#region Methods

		public void LogEvent(string name, IReadOnlyDictionary<string, string> properties = null)
		{
			WriteLine($"Event: {name}");
			if (properties is not null)
				foreach (var kv in properties)
					WriteLine($"\t{kv.Key}: {kv.Value}");
		}

		#endregion Methods
	}
}
