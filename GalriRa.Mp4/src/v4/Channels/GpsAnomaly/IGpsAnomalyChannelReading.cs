using GalriRa.DataAccess;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly {
    /// <summary>
    /// Defines a channel reading that provides access to the GPS anomaly detection information that was
    /// determined while reading the <see cref="IGalriRaV4File"/> instance.
    /// </summary>
    public interface IGpsAnomalyChannelReading : IChannelReading {
        /// <summary>
        /// Indicates whether a GPS anomaly has been detected in this reading.
        /// </summary>
        bool IsAnomaly { get; }

        /// <summary>
        /// The "uncorrected" version of the <see cref="Chunk"/> or <see cref="IAbsoluteChannelReadingHeader"/> timestamp.
        /// </summary>
        System.TimeSpan UncorrectedTimestamp { get; }
    }
}
