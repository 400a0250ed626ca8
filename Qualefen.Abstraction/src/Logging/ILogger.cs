namespace Qualefen.Logging {
	/// <summary>
	/// Logs messages, errors and events.
	/// </summary>
	public interface ILogger : ILog, IEventLog {
	}
}
