/*
 * Delegate that builds an ILogger from a message log and an event log.
 */
namespace Qualefen.Logging {
	public delegate ILogger LoggerFactory(ILog log, IEventLog eventLog);
}
