/*
 * Decodes a relative GPS anomaly reading. It keeps both the raw decoded timestamp and the
 * timestamp produced by the base's OffsetTimestamp.
 */
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    public class GpsAnomalyRelativeChannelReading : GpsAnomalyChannelReading
    {
        private readonly TimeSpan m_lastRelativeTimestamp;

        /// <summary>
        /// Only lastChannelTimestamp reaches the base constructor. lastRelativeTimestamp is kept
        /// here solely as the base for decoding in Read.
        /// </summary>
        public GpsAnomalyRelativeChannelReading(
            IChannelWriter writer,
            int value,
            TimeSpan lastRelativeTimestamp,
            TimeSpan lastChannelTimestamp,
            IGpsAnomalyInfo gpsAnomalyInfo)
            : base(
                writer,
                true,
                lastChannelTimestamp,
                gpsAnomalyInfo)
        {
            Value = value;

            m_lastRelativeTimestamp = lastRelativeTimestamp;
        }

        public override void Read(IStreamReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }   

            // The decoded timestamp is relative to the previous stream timestamp, not to this
            // channel's last timestamp.
            var relativeTimestamp = RelativeChannelReading.ReadTimestamp(
                reader,
                m_lastRelativeTimestamp);

            // The raw value is kept so DetermineLastTimestamp can report it without the offset
            // applied.
            UncorrectedTimestamp = relativeTimestamp;

            Timestamp = OffsetTimestamp(relativeTimestamp);
        }
    }
}
