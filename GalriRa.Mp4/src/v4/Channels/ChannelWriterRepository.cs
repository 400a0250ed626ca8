/*
 * Builds and holds one writer for each outing channel whose tag maps to an id and whose id has
 * properties, then stops them all and gathers the strings they return. PopulateWriters must run
 * before either stop method, which throws InvalidOperationException otherwise. Each populate call
 * replaces the Writers collection. The buffer size is fixed at construction and passed to every
 * writer the factory creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v4.Channels
{
    public class ChannelWriterRepository : IChannelWriterRepository
    {
        /// <summary>
        /// Set only by PopulateWriters. It guards the stop methods, because Writers is null until
        /// population.
        /// </summary>
        private bool m_initialized;

        private readonly uint m_bufferSize;

        private readonly IChannelWriterFactory m_writerFactory;

        public ChannelWriterRepository(
            uint bufferSize,
            IChannelWriterFactory writerFactory)
        {
            // A zero buffer size is refused here, before any writer could be created with it.
            if (bufferSize == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(bufferSize), "Must be greater than zero.");
            }

            m_bufferSize = bufferSize;

            m_writerFactory = writerFactory
                ?? throw new ArgumentNullException(nameof(writerFactory));
        }

        public IReadOnlyCollection<IChannelWriter>? Writers { get; private set; }

        public void PopulateWriters(
            IOuting outing,
            IReadOnlyDictionary<string, uint> channelTagsToIdentifiersMap,
            IReadOnlyList<IChannelProperties> channelProperties,
            CancellationToken cancellationToken = default)
        {
            if (outing == null)
            {
                throw new ArgumentNullException(nameof(outing));
            }
            if (channelTagsToIdentifiersMap == null)
            {
                throw new ArgumentNullException(nameof(channelTagsToIdentifiersMap));
            }
            if (channelProperties == null)
            {
                throw new ArgumentNullException(nameof(channelProperties));
            }

            // Writers ends as an empty list, not null, when the outing has no channels or none of
            // them match.
            var writers = new List<IChannelWriter>();

            if (outing.Channels != null)
            {
                // ToDictionary throws ArgumentException if two property entries share an
                // Identifier.
                var channelProps = channelProperties.ToDictionary(x => x.Identifier, x => x);

                foreach (var channel in outing.Channels.Values)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // A channel whose tag is unmapped, or whose id has no properties, gets no
                    // writer. The readings reader then skips that channel's readings while still
                    // advancing the stream past them.
                    if (channelTagsToIdentifiersMap.TryGetValue(channel.Tag, out var channelId)
                        && channelProps.TryGetValue(channelId, out var props))
                    {
                        var writer = m_writerFactory.Create(
                            channelId,
                            props.Name,
                            CalculateDefaultValue(props.MinimumRawValue, props.MaximumRawValue),
                            channel,
                            outing,
                            m_bufferSize);

                        writers.Add(writer);
                    }
                }
            }

            Writers = writers;
            m_initialized = true;
        }

        public async Task<IEnumerable<string>> StopWritersAsync(
            CancellationToken cancellationToken = default)
        {
            if (!m_initialized)
            {
                throw new InvalidOperationException($"{nameof(PopulateWriters)} must be called first.");
            }

            // Starts every writer's stop at once. WhenAll waits for all of them and faults if any
            // one fails. The results are flattened in writer order.
            var tasks = new List<Task<IEnumerable<string>>>(Writers!.Count);
            foreach (var writer in Writers)
            {
                tasks.Add(writer.StopAsync(cancellationToken));
            }

            return (await Task.WhenAll(tasks).ConfigureAwait(false)).SelectMany(a => a);
        }

        public IEnumerable<string> StopWriters(
            CancellationToken cancellationToken = default)
        {
            if (!m_initialized)
            {
                throw new InvalidOperationException($"{nameof(PopulateWriters)} must be called first.");
            }

            // Stops writers one at a time, checking cancellation between them. Each Stop call runs
            // inside the loop; only the joining of their results is deferred by Concat.
            IEnumerable<string> tags = Enumerable.Empty<string>();
            foreach (var writer in Writers!)
            {
                cancellationToken.ThrowIfCancellationRequested();

                tags = tags.Concat(writer.Stop(cancellationToken));
            }

            return tags;
        }

        /// <summary>
        /// Midpoint taken as half the range plus the minimum. For min 0 and max 255: (255 &gt;&gt;
        /// 1) + 0 = 127. For min -100 and max 100: 100 + (-100) = 0.
        /// </summary>
        private static int CalculateDefaultValue(int minimum, int maximum)
        {
            return ((maximum - minimum) >> 1) + minimum;
        }
    }
}
