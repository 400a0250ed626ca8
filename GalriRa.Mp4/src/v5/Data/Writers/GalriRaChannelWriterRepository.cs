/*
 * Keeps one channel writer per channel definition id for an outing in an eternal cache. A writer
 * is created on its first request through the factory, using the repository's buffer size (4096 by
 * default). The asynchronous and synchronous stop methods both stop every cached writer and merge
 * the attachment names the writers return into one sequence.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Qualefen.Caching;
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.DataAccess.Documents;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Data.Writers
{
	public class GalriRaChannelWriterRepository : IGalriRaChannelWriterRepository
	{
		private readonly IOuting m_outing;
		private readonly IEternalCache<ushort, IGalriRaChannelWriter> m_cache;
		private readonly IGalriRaChannelWriterFactory m_galriRaChannelWriterFactory;
		private readonly uint m_bufferSize;

		public GalriRaChannelWriterRepository(
			IOuting outing,
			IEternalCache<ushort, IGalriRaChannelWriter> cache,
			IGalriRaChannelWriterFactory galriRaChannelWriterFactory,
			uint bufferSize = 4096)
		{
			m_outing = outing ?? throw new ArgumentNullException(nameof(outing));
			m_cache = cache ?? throw new ArgumentNullException(nameof(cache));
			m_galriRaChannelWriterFactory = galriRaChannelWriterFactory ?? throw new ArgumentNullException(nameof(galriRaChannelWriterFactory));
			m_bufferSize = bufferSize;
		}

		public IGalriRaChannelWriter<T> AddOrGet<T>(IChannelDefinition channelDefinition, TimeSpan interval, IChannelProperties channelProperties)
			where T : struct
		{
			_ = channelDefinition.ThrowIfNull(nameof(channelDefinition));
			_ = channelProperties.ThrowIfNull(nameof(channelProperties));

			// The cache key is the id alone, so the interval and properties of later calls are
			// ignored. A later call with another T makes the cast throw InvalidCastException.
			return (IGalriRaChannelWriter<T>)m_cache.GetOrAdd(channelDefinition.Id, factory:() => m_galriRaChannelWriterFactory.Create<T>(channelProperties, interval, m_outing, m_bufferSize));
		}

		public async Task<IEnumerable<string>> StopWritersAsync(CancellationToken cancellationToken = default)
		{
			// ToArray takes a snapshot, so writers added while stopping are not stopped. An empty
			// cache returns at once with no tasks.
			var channelWriters = m_cache.Values.ToArray();
			if (channelWriters.Length == 0)
				return Enumerable.Empty<string>();

			var tasks = new Task<IEnumerable<string>>[channelWriters.Length];

			// Every StopAsync is started before any is awaited, so the writers stop concurrently.
			// WhenAll faults if any of them fails.
			for (int i = 0; i < channelWriters.Length; i++)
			{
				tasks[i] = channelWriters[i].StopAsync(cancellationToken);
			}

			// Wait for all the IChannelWriter.StopAsync() to complete, and then return back into this context. ConfigureAwait to avoid context swapping.
			var allAttachments = await Task.WhenAll(tasks).ConfigureAwait(false);
			// Attachment names are flattened in the order of the snapshot.
			return allAttachments.SelectMany(attachments => attachments);
		}

		public IEnumerable<string> StopWriters(CancellationToken cancellationToken = default)
		{
			// Stops writers one at a time. Cancellation is checked between writers, so those
			// already stopped stay stopped.
			var channelWriters = m_cache.Values.ToArray();

			var attachments = Enumerable.Empty<string>();
			foreach (var writer in channelWriters)
			{
				cancellationToken.ThrowIfCancellationRequested();
				// Stop runs immediately in the loop, and only the returned name sequences are
				// concatenated lazily.
				attachments = attachments.Concat(writer.Stop(cancellationToken));
			}

			return attachments;
		}
	}
}
