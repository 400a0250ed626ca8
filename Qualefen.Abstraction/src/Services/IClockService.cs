using System;

namespace Qualefen.Services {
	/// <summary>
	/// Provides a service for a persistent clock or DateTime.
	/// </summary>
	[Obsolete("Use Qualefen.Providers.IDateTimeProvider instead.")]
	public interface IClockService {
		/// <summary>
		/// Gets the current local date and time as reported by the OS.
		/// </summary>
		DateTime Now {
			// Now is local time, unlike IDateTimeProvider, which gives UTC.
			get;
		}
	}
}
