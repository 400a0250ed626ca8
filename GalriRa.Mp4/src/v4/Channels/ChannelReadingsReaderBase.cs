using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.Mp4.Outings;
using Qualefen.Caching;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Threading;

namespace GalriRa.Mp4.v4.Channels
{
    /// <summary>
    /// Decodes a run of relative and absolute readings from chunks and routes each one to its
    /// channel's writer by channel id.
    /// </summary>
    public abstract class ChannelReadingsReaderBase<TChannelReading> : IChannelReadingsReader
        where TChannelReading : class, IChannelReading
    {
        private readonly IChannelReadingHeaderReader m_headerReader;
        private readonly IOutingUpdaterCache m_outingUpdaterCache;
        private readonly ITaskRunner m_taskRunner;

        private readonly Dictionary<uint, IChannelWriter> m_channelWriters;
        private readonly IEternalCache<int, TimeSpan> m_channelLastTimestamps;

        private const int s_chunkProgressAllowance = 1000;

        protected ChannelReadingsReaderBase(
            IEnumerable<IChannelWriter> channelWriters,
            IChannelReadingHeaderReader headerReader,
            IOutingUpdaterCache outingUpdaterCache,
            ITaskRunner taskRunner,
            Func<IEternalCache<int, TimeSpan>> channelLastTimestampsFactory)
        {
            channelWriters.ThrowIfNull(nameof(channelWriters));
            channelLastTimestampsFactory.ThrowIfNull(nameof(channelLastTimestampsFactory));

            // ToDictionary throws if two writers share a ChannelId, so each id must be unique.
            m_channelWriters = channelWriters
                .ToDictionary(cb => cb.ChannelId);

            if (m_channelWriters.Count == 0)
            {
                throw new ArgumentException("There were no writers to register.");
            }

            m_headerReader = headerReader
                .ThrowIfNull(nameof(headerReader));
            m_outingUpdaterCache = outingUpdaterCache
                .ThrowIfNull(nameof(outingUpdaterCache));
            m_taskRunner = taskRunner
                .ThrowIfNull(nameof(taskRunner));

            // The factory is called once per reader, so every reader gets its own cache of last
            // timestamps per channel.
            m_channelLastTimestamps = channelLastTimestampsFactory();
        }

        public Task ReadAsync(
            IStreamReader reader,
            IReadOnlyList<Chunk> chunks,
            IProgress<(long, long)>? progress = null,
            CancellationToken cancellationToken = default)
        {
            reader.ThrowIfNull(nameof(reader));
            chunks.ThrowIfNull(nameof(chunks));

            if (chunks.Count == 0)
            {
                throw new ArgumentException("No chunks to read.", nameof(chunks));
            }

            return m_taskRunner.RunAsync(
                () =>
                {
                    int lastChannelId = 0;
                    // MinValue means no reading has been seen yet; ReadReading rejects a relative
                    // reading while it is still set.
                    TimeSpan lastTimestamp = TimeSpan.MinValue;

                    // Each chunk counts for 1000 progress units whatever its size, so three chunks
                    // give a total of 3000.
                    long totalProgressWork = s_chunkProgressAllowance * chunks.Count;
                    long startOfChunkProgress = 0;

                    long lastProgressReported = -1;

                    foreach (Chunk chunk in chunks)
                    {
                        // Position is set at the start of each chunk, so bytes between chunks are
                        // never read.
                        reader.Position = (long)chunk.Offset;
                        while ((ulong)reader.Position < chunk.End)
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            var header = m_headerReader.Read(reader);
                            // We may be reading the empty space at the end of the buffer.
                            if (header == null)
                            {
                                break;
                            }

                            var reading = ReadReading(reader, ref lastChannelId, ref lastTimestamp, header);

                            // Make sure the reading is valid and was read successfully.
                            // Not every type of header is able to create a reading.
                            if (header.IsValid && reading != null)
                            {
                                if (IsValidReading(reading))
                                {
                                    // The indexer is used here because ReadReading only builds a
                                    // reading when a writer exists for that id.
                                    var channelWriter = m_channelWriters[(uint)reading.ChannelId];
                                    // Only append valid readings to the channel.
                                    if (reading.IsValid)
                                    {
                                        channelWriter.Append(reading);
                                    }
                                    // However, still check for updated values.
                                    m_outingUpdaterCache.TryAdd(channelWriter.ChannelTag, reading);
                                }

                                // Recorded even for invalid or filtered readings, so
                                // GetLastChannelTimestampOrDefault still sees their time.
                                m_channelLastTimestamps[reading.ChannelId] = reading.Timestamp;
                            }

                            // Use existing chunk header data for progress,
                            // and assume that even readings that failed to be read still progressed the reader.
                            double chunkProgress = (double)(ulong)(reader.Position - (long)chunk.Offset) / (chunk.End - chunk.Offset);
                            // startOfChunkProgress counts whole chunks. For example, half way
                            // through the second chunk gives (1 + 0.5) * 1000 = 1500.
                            long totalProgress = (long)((startOfChunkProgress + chunkProgress) * s_chunkProgressAllowance);

                            // This stops duplicate reports when many small readings land on the
                            // same progress unit.
                            if (totalProgress != lastProgressReported)
                            {
                                lastProgressReported = totalProgress;
                                progress?.Report((totalProgress, totalProgressWork));
                            }
                        }
                        startOfChunkProgress++;
                        // The end of each chunk is reported exactly, because empty space at the
                        // end may break out of the loop early.
                        progress?.Report((startOfChunkProgress * s_chunkProgressAllowance, totalProgressWork));
                    }
                },
                cancellationToken);
        }

        protected virtual bool IsValidReading(TChannelReading reading) => true;

        /// <summary>
        /// Subclasses may override this to keep the uncorrected timestamp as the base for the next
        /// relative delta.
        /// </summary>
        protected virtual TimeSpan DetermineLastTimestamp(TChannelReading reading)
        {
            if (reading == null)
            {
                throw new ArgumentNullException(nameof(reading));
            }

            return reading.Timestamp;
        }

        protected abstract TChannelReading CreateRelative(IChannelWriter channelWriter, int value, TimeSpan lastTimestamp, IStreamReader reader);

        protected abstract TChannelReading CreateAbsolute(IChannelWriter channelWriter, IAbsoluteChannelReadingHeader absoluteHeader, TimeSpan lastTimestamp, IStreamReader reader);

        /// <summary>
        /// Advances the reader past one reading and updates the running channel id and timestamp.
        /// It returns null when the channel has no writer.
        /// </summary>
        internal TChannelReading ReadReading(IStreamReader reader, ref int lastChannelId, ref TimeSpan lastTimestamp, IChannelReadingHeader header)
        {
            TChannelReading reading = default!;
            switch (header.ReadingType)
            {
                case ChannelReadingType.Relative:
                    // A reading was read where the last timestamp is not set.
                    if (lastTimestamp == TimeSpan.MinValue)
                    {
                        throw new InvalidDataException("The first reading of the v4 file must be an absolute reading.");
                    }

                    var relativeHeader = (IRelativeChannelReadingHeader)header;
                    // Channel ids are difference encoded. So, the next channel id is an offset
                    // from the previous one.
                    int channelId = relativeHeader.ChannelIdOffset + lastChannelId;
                    // We may be missing a writer for that channel. Some channels could have been
                    // filtered out for lack of existing in the outings collection, for instance,
                    // in which case there will be no writer for them.
                    if (m_channelWriters.TryGetValue((uint)channelId, out var channelWriter))
                    {
                        // Value readings are always relative to the previous value for a channel.
                        int value = checked(relativeHeader.ValueOffset + channelWriter.LastValue);
                        reading = CreateRelative(channelWriter, value, lastTimestamp, reader);
                        // The next relative reading's time is a delta from this value, so it must
                        // be updated before the next header.
                        lastTimestamp = DetermineLastTimestamp(reading);
                    }
                    else
                    {
                        // Skip the reading since the channel wasn't included in the outing, but keep
                        // its time, because the next relative reading's time is a delta from it.
                        lastTimestamp = RelativeChannelReading.ReadTimestamp(reader, lastTimestamp);
                    }
                    // This is updated even for skipped channels, because the next id offset is
                    // relative to this id.
                    lastChannelId = channelId;
                    break;
                case ChannelReadingType.Absolute:
                    var absoluteHeader = (IAbsoluteChannelReadingHeader)header;
                    uint nextChannelId = absoluteHeader.ChannelId;
                    if (m_channelWriters.TryGetValue(nextChannelId, out var absoluteChannelWriter))
                    {
                        reading = CreateAbsolute(absoluteChannelWriter, absoluteHeader, lastTimestamp, reader);
                        lastTimestamp = DetermineLastTimestamp(reading);
                    }
                    else
                    {
                        // Skip the reading since the channel wasn't included in the channel map.
                        reader.Seek(sizeof(int), SeekOrigin.Current);
                        // Absolute readings contain a timestamp
                        lastTimestamp = TimeSpan.FromTicks(reader.ReadLong());
                    }
                    lastChannelId = (int)nextChannelId;
                    break;
                case ChannelReadingType.Predicted:
                case ChannelReadingType.Reserved:
                    // Any other enum value falls through and returns null with the reader left
                    // after the header.
                    throw new NotSupportedException($"{header.ReadingType} readings are not supported.");
            }

            return reading;
        }

        protected TimeSpan GetLastChannelTimestampOrDefault(int channelId, TimeSpan defaultLastChannelTimestamp)
        {
            return m_channelLastTimestamps.TryGetValue(channelId, out var lastTimestamp)
                ? lastTimestamp
                : defaultLastChannelTimestamp;
        }
    }
}
