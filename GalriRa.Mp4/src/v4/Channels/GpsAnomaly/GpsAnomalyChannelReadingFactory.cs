/*
 * Creates GPS anomaly channel readings, either absolute or relative, and decodes each one from the
 * stream before returning it. Every reading this factory creates gets the same IGpsAnomalyInfo
 * instance. That instance carries the offset, the detection state and the record of corrected
 * channels across all of them.
 */
using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    public class GpsAnomalyChannelReadingFactory : IGpsAnomalyChannelReadingFactory
    {
        private readonly IGpsAnomalyInfo m_gpsAnomalyInfo;

        public GpsAnomalyChannelReadingFactory(IGpsAnomalyInfo gpsAnomalyInfo)
        {
            m_gpsAnomalyInfo = gpsAnomalyInfo
                ?? throw new ArgumentNullException(nameof(gpsAnomalyInfo));
        }

        /// <summary>
        /// The header and the last timestamp go to the reading's constructor. Read then consumes
        /// the reading's data from the reader, so the stream has advanced past it by the time this
        /// returns.
        /// </summary>
        public IGpsAnomalyChannelReading CreateAbsolute(
            IChannelWriter writer,
            IAbsoluteChannelReadingHeader header,
            TimeSpan lastTimestamp,
            IStreamReader reader)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }

            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            var newReader = new GpsAnomalyAbsoluteChannelReading(
                writer,
                header,
                lastTimestamp,
                m_gpsAnomalyInfo);

            newReader.Read(reader);

            return newReader;
        }

        /// <summary>
        /// Takes two timestamps. lastRelativeTimestamp is the base the relative timestamp is
        /// decoded against, and lastChannelTimestamp is handed to the shared reading base class.
        /// Unlike CreateAbsolute, there is no header to check, only the raw int value.
        /// </summary>
        public IGpsAnomalyChannelReading CreateRelative(
            IChannelWriter writer,
            int value,
            TimeSpan lastRelativeTimestamp,
            TimeSpan lastChannelTimestamp,
            IStreamReader reader)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            var newReader = new GpsAnomalyRelativeChannelReading(
                writer,
                value,
                lastRelativeTimestamp,
                lastChannelTimestamp,
                m_gpsAnomalyInfo);

            // Reading happens here rather than in the caller, so a returned reading is always
            // populated.
            newReader.Read(reader);

            return newReader;
        }
    }
}
