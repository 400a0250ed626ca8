/*
 * Writes a fixed-interval channel. Each incoming timestamp is snapped down to the interval grid,
 * readings that land before the next expected slot are discarded, and short gaps are filled with
 * synthetic samples. Append and TryCompleteCurrentBlock both take the lock while they update
 * NextExpectedTimestamp, LastValue and the last accepted value. ModifyState lets the GPS-anomaly
 * readings realign the clock. Its two-argument form also queues a non-empty current block, after
 * which the next appended reading restarts the clock at its own time.
 */
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Storage;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Logging;
using System;
using System.Threading;

namespace GalriRa.Mp4.v4.Channels
{
    public class PeriodicChannelWriter : PeriodicChannelWriter<int>, IPeriodicChannelWriter, IChannelWriter
    {
        /// <summary>
        /// The largest gap, counted in missing slots and inclusive, that still gets synthetic fill.
        /// </summary>
        private readonly long m_maxDroppedSamples;
        private readonly Func<int, int> m_leadingFillValueCalculator;
        private readonly object m_lock = new object();
        /// <summary>
        /// The last value actually written. Unlike LastValue, it ignores readings that were
        /// rejected as early, and later gap fills reuse it.
        /// </summary>
        private int m_lastValidValue;
        /// <summary>
        /// Set when a non-empty block is queued early. The next Append then adopts its own snapped
        /// time as the expected slot, so no gap is filled across the reset.
        /// </summary>
        private bool m_wasReset;

        public PeriodicChannelWriter(
            uint channelId,
            string channelName,
            int defaultValue,
            string channelTag,
            TimeSpan interval,
            IOuting outing,
            ITieredLocalStorage tieredLocalStorage,
            IStorageAllocator storageAllocator,
            uint bufferSize,
            int maxDroppedSamples,
            Func<int, int> leadingFillValueCalculator,
            IBitConverter bitconverter,
            GalriRa.DataAccess.IChannelReadingFactory channelReadingFactory,
            PeriodicFileChannelBlockFactory periodicChannelBlockFactory,
            IPeriodicChannelBlockWriter channelBlockWriter,
            ILogger logger,
            IDocumentAttachmentLocator documentAttachmentLocator)
            : base(
                  channelTag,
                  interval,
                  outing,
                  tieredLocalStorage,
                  storageAllocator,
                  bufferSize,
                  bitconverter,
                  channelReadingFactory,
                  periodicChannelBlockFactory,
                  channelBlockWriter,
                  logger,
                  documentAttachmentLocator)
        {
            if (string.IsNullOrEmpty(channelName))
            {
                throw new ArgumentNullException(nameof(channelName));
            }

            ChannelId = channelId;
            Name = channelName;

            // The base reader adds each relative value offset to LastValue, so decoding starts
            // from the default value.
            LastValue = defaultValue;
            m_lastValidValue = defaultValue;

            m_maxDroppedSamples = maxDroppedSamples;
            m_leadingFillValueCalculator = leadingFillValueCalculator
                .ThrowIfNull(nameof(leadingFillValueCalculator));

            // A zero expected time marks the start of the session; that is when Append uses the
            // leading fill calculator instead of the last valid value.
            NextExpectedTimestamp = TimeSpan.Zero;
        }

        public uint ChannelId { get; }

        public string Name { get; }

        public int LastValue { get; private set; }

        public TimeSpan NextExpectedTimestamp { get; private set; }

        public void ModifyState(TimeSpan nextExpectedTimestamp, int lastValue)
        {
            TryCompleteCurrentBlock();

            ModifyState(nextExpectedTimestamp);
            LastValue = lastValue;
        }

        public void ModifyState(TimeSpan nextExpectedTimestamp)
        {
            // Snapped so that the exact comparisons against snapped timestamps in Append line up.
            NextExpectedTimestamp = SnapToInterval(nextExpectedTimestamp);
        }

        public override void Append(IChannelReading<int> reading, CancellationToken cancellationToken = default)
        {
            reading.ThrowIfNull(nameof(reading));

            lock (m_lock)
            {
                // Snap to our internal sample clock
                var timestamp = SnapToInterval(reading.Timestamp);

                if (m_wasReset)
                {
                    m_wasReset = false;
                    NextExpectedTimestamp = timestamp;
                }

                // Only allow timestamps within our reporting interval
                if (NextExpectedTimestamp <= timestamp)
                {
                    // Calculate dropped packets
                    if (NextExpectedTimestamp < timestamp)
                    {
                        // Counts the empty slots before this reading. With a 100 ms interval,
                        // expected 1.0 s and a reading snapped to 1.3 s, three slots (1.0, 1.1 and
                        // 1.2 s) are missing. If the limit is 1, none are filled and a gap
                        // remains; if it is 3, all three are filled.
                        long samplesSkipped = (timestamp.Subtract(NextExpectedTimestamp).Ticks
                            / Interval.Ticks);
                        // Only supply values for dropped packets if we're not missing too many.
                        if (samplesSkipped <= m_maxDroppedSamples)
                        {
                            // At the start of a session, the fill value is derived from the first value.
                            // Because that looks better than snapping the first few datapoints to 0.
                            // No matter what we do here, it's just approximation.
                            // So, arguably might as well not snap to 0 which looks weird.
                            var dropValue = (NextExpectedTimestamp == TimeSpan.Zero)
                                ? m_leadingFillValueCalculator(reading.Value)
                                : m_lastValidValue;

                            // Starts at the expected slot and steps by one interval, so the fills
                            // occupy exactly the slots before the reading's own slot.
                            var dropped = NextExpectedTimestamp;
                            for (int i = 0; i < samplesSkipped; ++i)
                            {
                                var channelReading = ChannelReadingFactory.Create(dropValue, dropped);

                                base.Append(channelReading, cancellationToken);

                                dropped += Interval;
                            }
                        }
                    }

                    // Update our value
                    base.Append(ChannelReadingFactory.Create(reading.Value, timestamp), cancellationToken);
                    // Only accepted readings update the value that later gap fills use.
                    m_lastValidValue = reading.Value;

                    NextExpectedTimestamp = timestamp + Interval;
                }

                // Updated even for readings rejected as early, which keeps relative value decoding
                // in step with the stream.
                LastValue = reading.Value;
            }
        }

        private void TryCompleteCurrentBlock()
        {
            lock (m_lock)
            {
                // With an empty block nothing is queued and the reset flag stays clear, so the
                // clock set by ModifyState stands.
                if (NumberOfSamplesInCurrentBlock > 0)
                {
                    QueueBlock(true);
                    m_wasReset = true;
                }
            }
        }

        private TimeSpan SnapToInterval(TimeSpan value)
        {
            // Floors positive times to the grid: 1,234 ms with a 100 ms interval becomes 1,200 ms.
            // C# remainders keep the sign of the dividend, so negative times round toward zero.
            var remainder = value.Ticks % Interval.Ticks;
            return TimeSpan.FromTicks(value.Ticks - remainder);
        }
    }
}
