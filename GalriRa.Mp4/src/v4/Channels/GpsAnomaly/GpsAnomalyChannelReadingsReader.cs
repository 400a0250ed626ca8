/*
 * Specialises ChannelReadingsReaderBase for GPS anomaly readings. It routes absolute and relative
 * readings to a factory bound to one IGpsAnomalyInfo, rejects readings flagged as anomalies, and
 * reports each reading's uncorrected timestamp back as the last timestamp. The constructor must
 * receive both the factory delegate and the anomaly info, since the factory is built from them
 * once and reused for every reading.
 */
using System;
using System.Collections.Generic;
using Qualefen.IO;
using Qualefen.Caching;
using Qualefen.Threading;
using GalriRa.Mp4.Outings;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    public class GpsAnomalyChannelReadingsReader : ChannelReadingsReaderBase<IGpsAnomalyChannelReading>,
        IGpsAnomalyChannelReadingsReader
    {
        private readonly IGpsAnomalyChannelReadingFactory m_channelReadingFactory;

        public GpsAnomalyChannelReadingsReader(
            IEnumerable<IChannelWriter> channelWriters,
            GpsAnomalyChannelReadingFactoryFactory channelReadingFactoryFactory,
            IChannelReadingHeaderReader headerReader,
            IOutingUpdaterCache outingUpdaterCache,
            IGpsAnomalyInfo gpsAnomalyInfo,
            ITaskRunner taskRunner,
            Func<IEternalCache<int, TimeSpan>> channelLastTimestampsFactory)
            : base(
                channelWriters,
                headerReader,
                outingUpdaterCache,
                taskRunner,
                channelLastTimestampsFactory)
        {
            channelReadingFactoryFactory
                .ThrowIfNull(nameof(channelReadingFactoryFactory));

            gpsAnomalyInfo
                .ThrowIfNull(nameof(gpsAnomalyInfo));

            // The factory is created once per reader from this info object. As a result, every
            // reading this reader creates shares one offset, one detection flag and one set of
            // corrected channels.
            m_channelReadingFactory = channelReadingFactoryFactory
                .Invoke(gpsAnomalyInfo);
        }

        protected override IGpsAnomalyChannelReading CreateRelative(
            IChannelWriter channelWriter,
            int value,
            TimeSpan lastTimestamp,
            IStreamReader reader)
        {
            channelWriter
                .ThrowIfNull(nameof(channelWriter));

            reader
                .ThrowIfNull(nameof(reader));

            // The stream-level lastTimestamp is the base for decoding the relative timestamp. The
            // channel's own last timestamp is looked up separately, and lastTimestamp is the
            // fallback when the channel has none recorded.
            return m_channelReadingFactory.CreateRelative(
                channelWriter,
                value,
                lastTimestamp,
                GetLastChannelTimestampOrDefault((int)channelWriter.ChannelId, lastTimestamp),
                reader);
        }

        protected override IGpsAnomalyChannelReading CreateAbsolute(
            IChannelWriter channelWriter,
            IAbsoluteChannelReadingHeader absoluteHeader,
            TimeSpan lastTimestamp,
            IStreamReader reader)
        {
            channelWriter
                .ThrowIfNull(nameof(channelWriter));

            absoluteHeader
                .ThrowIfNull(nameof(absoluteHeader));

            reader
                .ThrowIfNull(nameof(reader));

            // Absolute readings get only the channel's last timestamp, again falling back to the
            // stream-level lastTimestamp when the channel has no entry.
            return m_channelReadingFactory.CreateAbsolute(
                channelWriter,
                absoluteHeader,
                GetLastChannelTimestampOrDefault((int)channelWriter.ChannelId, lastTimestamp),
                reader);
        }

        protected override bool IsValidReading(IGpsAnomalyChannelReading reading)
        {
            reading
                .ThrowIfNull(nameof(reading));

            // Any reading whose IsAnomaly is true is reported as invalid.
            return !reading.IsAnomaly;
        }

        protected override TimeSpan DetermineLastTimestamp(IGpsAnomalyChannelReading reading)
        {
            reading
                .ThrowIfNull(nameof(reading));

            // Returns UncorrectedTimestamp rather than the offset Timestamp. This keeps the value
            // the base records as "last" on the same raw timeline that relative timestamps are
            // decoded on.
            return reading.UncorrectedTimestamp;
        }
    }
}
