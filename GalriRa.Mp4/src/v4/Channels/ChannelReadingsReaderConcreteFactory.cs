/*
 * Chooses which channel-readings reader to build for an outing. When GPS anomaly info is present,
 * the GPS-anomaly reader delegate is called with it; otherwise the plain delegate is used. Both
 * delegates are injected once and reused on every Create call, and Create itself only validates
 * its arguments and dispatches.
 */
using System.Collections.Generic;
using System.Linq;
using GalriRa.Mp4.Outings;
using GalriRa.Mp4.v4.Channels.GpsAnomaly;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v4.Channels
{
    public class ChannelReadingsReaderConcreteFactory : IChannelReadingsReaderFactory
    {
        private readonly ChannelReadingsReaderFactory m_channelReadingsReaderFactory;
        private readonly GpsAnomalyChannelReadingsReaderFactory m_gpsAnomalyChannelReadingsReaderFactory;

        public ChannelReadingsReaderConcreteFactory(
            ChannelReadingsReaderFactory channelReadingsReaderFactory,
            GpsAnomalyChannelReadingsReaderFactory gpsAnomalyChannelReadingsReaderFactory)
        {
            m_channelReadingsReaderFactory = channelReadingsReaderFactory
                .ThrowIfNull(nameof(channelReadingsReaderFactory));
            m_gpsAnomalyChannelReadingsReaderFactory = gpsAnomalyChannelReadingsReaderFactory
                .ThrowIfNull(nameof(gpsAnomalyChannelReadingsReaderFactory));
        }

        /// <summary>
        /// An empty writer sequence is rejected here, before either delegate runs. The readers'
        /// base constructor would also refuse it, with an ArgumentException.
        /// </summary>
        public IChannelReadingsReader Create(
            IEnumerable<IChannelWriter> channelWriters,
            IOutingUpdaterCache outingUpdaterCache,
            IGpsAnomalyInfo? gpsAnomalyInfo)
        {
            channelWriters
                .ThrowIfNull(nameof(channelWriters));

            if (!channelWriters.Any())
            {
                throw new System.ArgumentNullException(nameof(channelWriters));
            }

            outingUpdaterCache
                .ThrowIfNull(nameof(outingUpdaterCache));

            // Without anomaly info there is nothing to correct, so the plain reader is chosen and
            // timestamps are taken as read.
            if (gpsAnomalyInfo == null)
            {
                return m_channelReadingsReaderFactory(channelWriters, outingUpdaterCache);
            }

            return m_gpsAnomalyChannelReadingsReaderFactory(
                channelWriters,
                outingUpdaterCache,
                gpsAnomalyInfo);
        }
    }
}
