/*
 * Holds log calls as deferred actions so they can be replayed later, in arrival order, against a
 * real file logger. Flush drains the queue into the given logger, and EnterPause suspends
 * buffering until its releaser is disposed.
 */
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;
using Interlocked = System.Threading.Interlocked;

namespace GalriRa.Apps.Logging
{
	/// <summary>
	/// Stores a buffer of log messages to be replayed to an output <see cref="IFileLogger"/> later.
	/// </summary>
	public class BufferingFileLogger : IBufferingFileLogger
	{
		/// <summary>
		/// Counts open pauses; nested pauses keep buffering off until every releaser has been
		/// disposed.
		/// </summary>
		private volatile int m_pausedCount;

		private readonly IReleaserFactory m_releaserFactory;

		private readonly ConcurrentQueue<Action<IFileLogger>> m_logQueue = new ConcurrentQueue<Action<IFileLogger>>();

		public BufferingFileLogger(IReleaserFactory releaserFactory)
		{
			m_releaserFactory = releaserFactory.ThrowIfNull(nameof(releaserFactory));
		}

		public void Flush(IFileLogger logger)
		{
			while (m_logQueue.TryDequeue(out var bufferedLog))
			{
				bufferedLog(logger);
			}
		}

		public IDisposable EnterPause()
		{
			Interlocked.Increment(ref m_pausedCount);
			return m_releaserFactory.Create(() =>
			{
				Interlocked.Decrement(ref m_pausedCount);
			});
		}

		public void Initialize()
		{ }

		public void Log(LogSeverity severity, [Localizable(false)] string message)
		{
			Buffer(l => l.Log(severity, message));
		}

		public void LogError(Exception exception)
		{
			Buffer(l => l.LogError(exception));
		}

		public void LogFatal(Exception exception)
		{
			Buffer(l => l.LogFatal(exception));
		}

		private void Buffer(Action<IFileLogger> action)
		{
			// Calls made while paused are discarded, not queued, so they never reach Flush.
			if (m_pausedCount == 0)
				m_logQueue.Enqueue(action);
		}
	}
}
