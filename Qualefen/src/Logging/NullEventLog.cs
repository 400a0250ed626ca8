using System.Collections.Generic;
using System.ComponentModel;

namespace Qualefen.Logging
{
	/// <summary>
	/// Null implementation of <see cref="IEventLog"/>. All calls to the interface methods result in NoOps.
	/// </summary>
	/// <seealso cref="IEventLog" />
	public sealed class NullEventLog
		: IEventLog
	{
		/// <summary>
		/// Every call is ignored, including ones with null arguments.
		/// </summary>
		public void LogEvent([Localizable(false)] string name, IReadOnlyDictionary<string, string> properties = null)
		{
		}
	}
}
