/*
 * Decodes an absolute reading for the GPS-anomaly path. It reads a 32-bit value, then a 64-bit
 * tick timestamp, keeps the raw time as UncorrectedTimestamp, and passes it through the base
 * class's anomaly offset logic. Validity comes from the header; a null header is rejected only
 * after the base constructor has run.
 */
using System;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    public class GpsAnomalyAbsoluteChannelReading : GpsAnomalyChannelReading
    {
        public GpsAnomalyAbsoluteChannelReading(
            IChannelWriter writer,
            IAbsoluteChannelReadingHeader? header,
            TimeSpan lastTimestamp,
            IGpsAnomalyInfo gpsAnomalyInfo)
            : base(writer, header?.IsValid ?? false, lastTimestamp, gpsAnomalyInfo)
        {
            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }
        }

        public override void Read(IStreamReader reader)
        {
            reader.ThrowIfNull(nameof(reader));

            // Value must be set before OffsetTimestamp runs, because that method hands Value to
            // the writer when it erases anomalous samples.
            Value = reader.ReadInt();
            var original = TimeSpan.FromTicks(reader.ReadLong());
            UncorrectedTimestamp = original;
            Timestamp = OffsetTimestamp(original);
        }
    }
}
