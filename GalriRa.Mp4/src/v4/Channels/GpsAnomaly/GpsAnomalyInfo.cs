/*
 * Holds per-outing GPS anomaly state: a fixed offset, a one-time detection flag with the time the
 * anomaly ends, and a record of which channels have been corrected.
 */
using System;
using System.Collections.Concurrent;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    public class GpsAnomalyInfo : IGpsAnomalyInfo
    {
        private readonly ConcurrentDictionary<int, bool> m_correctedChannels
            = new ConcurrentDictionary<int, bool>();

        public GpsAnomalyInfo(TimeSpan offset)
        {
            Offset = offset;
        }

        public TimeSpan Offset { get; }

        public bool Detected { get; private set; }

        public TimeSpan EndOfAnomaly { get; private set; }

        /// <summary>
        /// Example: with Offset of 3 s, a detection at 10 s sets EndOfAnomaly to 13 s. A second
        /// call throws NotSupportedException and leaves both values unchanged.
        /// </summary>
        public void SetAnomalyDetected(TimeSpan timestamp)
        {
            if (Detected)
            {
                throw new NotSupportedException(
                    "A GPS anomaly should only be detected once.");
            }

            EndOfAnomaly = timestamp.Add(Offset);
            Detected = true;
        }

        /// <summary>
        /// Works as test-and-set. The first call for a channel adds it and returns false, and every
        /// later call returns true. Asking therefore also marks the channel.
        /// </summary>
        public bool HasCorrected(int channelId)
        {
            return !m_correctedChannels.TryAdd(
                channelId,
                true);
        }
    }
}
