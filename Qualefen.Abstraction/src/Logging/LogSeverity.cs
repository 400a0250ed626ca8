namespace Qualefen.Logging {
	/// <summary>
	/// The severity of a log message.
	/// </summary>
	public enum LogSeverity {
		/// <summary>
		/// The message is severe.
		/// </summary>
		Critical,
		/// <summary>
		/// The message is important.
		/// </summary>
		Error,
		/// <summary>
		/// The message is a warning.
		/// </summary>
		Warning,
		/// <summary>
		/// The message is informative.
		/// </summary>
		Information,
		/// <summary>
		/// The message is used for debugging purposes.
		/// </summary>
		Debug,
	}
}
