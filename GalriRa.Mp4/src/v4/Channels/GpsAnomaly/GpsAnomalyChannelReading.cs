/*
 * Corrects the timestamps of GPS channels whose time jumps backwards. A shared IGpsAnomalyInfo
 * carries detection state from one reading to the next. A GPS reading earlier than the previous
 * stream timestamp records an anomaly at that previous time. From then on, periodic GPS readings
 * up to the anomaly's end are flagged and their writer is reset, while later readings are shifted
 * by the info's Offset. Non-GPS channels keep their timestamps unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    public abstract class GpsAnomalyChannelReading : ChannelReading, IGpsAnomalyChannelReading
    {
        private static readonly IEnumerable<string> s_gpsChannelNames = new[]
        {
            "Latitude",
            "Longitude",
            "Altitude",
            "Heading",
            "GPS Fix",
            "Beacon",
        };

        /// <summary>
        /// GPS membership is decided by an exact match on the writer's name. A blank name leaves
        /// both flags false, so no correction happens for that channel.
        /// </summary>
        private readonly bool m_isGpsChannel;
        private readonly bool m_isPeriodicChannel;
        private readonly IChannelWriter m_writer;

        protected GpsAnomalyChannelReading(
            [ValidatedNotNull] IChannelWriter writer,
            bool isValid,
            TimeSpan lastTimestamp,
            IGpsAnomalyInfo gpsAnomalyInfo)
            : base((int)writer.ChannelId, isValid)
        {
            if (!string.IsNullOrWhiteSpace(writer.Name))
            {
                m_isGpsChannel = s_gpsChannelNames.Contains(writer.Name);
                m_isPeriodicChannel = writer is IPeriodicChannelWriter;
            }
            m_writer = writer;
            LastTimestamp = lastTimestamp;
            GpsAnomalyInfo = gpsAnomalyInfo ?? throw new ArgumentNullException(nameof(gpsAnomalyInfo));
            // MinValue is the base reader's marker for "no timestamp yet", so the stream's first
            // reading can never trigger detection.
            IsFirstReading = lastTimestamp == TimeSpan.MinValue;
        }

        public bool IsAnomaly { get; protected set; }

        public TimeSpan UncorrectedTimestamp { get; protected set; }

        protected IGpsAnomalyInfo GpsAnomalyInfo { get; }

        protected TimeSpan LastTimestamp { get; }

        protected bool IsFirstReading { get; }

        public abstract void Read(IStreamReader reader);

        protected TimeSpan OffsetTimestamp(TimeSpan timestamp)
        {
            if (m_isGpsChannel)
            {
                if (GpsAnomalyInfo.Detected)
                {
                    if (m_isPeriodicChannel)
                    {
                        // LastTimestamp is the stream time before this reading. Only readings that
                        // come after the anomaly's end are shifted.
                        if (LastTimestamp > GpsAnomalyInfo.EndOfAnomaly)
                        {
                            timestamp += GpsAnomalyInfo.Offset;
                            // Realigns the writer's expected slot to the shifted time, but only
                            // while the info reports that this channel has not been corrected.
                            if (!GpsAnomalyInfo.HasCorrected(ChannelId))
                            {
                                m_writer.ModifyState(timestamp);
                            }
                        }
                        else // Erase samples before the end of the anomaly.
                        {
                            // Value becomes the writer's LastValue. For PeriodicChannelWriter this
                            // also queues any partly filled block and restarts its clock.
                            IsAnomaly = true;
                            m_writer.ModifyState(timestamp, Value);
                        }
                    }
                    else
                    {
                        timestamp += GpsAnomalyInfo.Offset;
                    }
                }
                else if (!IsFirstReading && timestamp < LastTimestamp)
                {
                    GpsAnomalyInfo.SetAnomalyDetected(LastTimestamp);
                    // Runs the checks again after the anomaly has been recorded at LastTimestamp,
                    // so that this same reading goes through the detected-anomaly handling.
                    timestamp = OffsetTimestamp(timestamp);
                }
            }

            return timestamp;
        }
    }
}
