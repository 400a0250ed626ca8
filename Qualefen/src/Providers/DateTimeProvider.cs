using System;

namespace Qualefen.Providers
{
	/// <summary>Provides functionality to get date and time values.</summary>
	/// <seealso cref="Qualefen.Providers.IDateTimeProvider" />
	public class DateTimeProvider : IDateTimeProvider
	{
		/// <summary>Gets a <see cref="T:System.DateTime" /> object that is set to the current date and time on this computer, expressed as the Coordinated Universal Time (UTC).</summary>
		/// <returns>An object whose value is the current UTC date and time.</returns>
		public DateTime UtcNow
		{
			// The value is always UTC, with Kind set to Utc.
			get { return DateTime.UtcNow; }
		}
	}
}
