using System;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly {
    /// <summary>
    /// Defines instance containing state with regard to a GPS anomaly being detected in a file.
    /// </summary>
    public interface IGpsAnomalyInfo {
        /// <summary>
        /// The offset at which the anomaly begins.
        /// </summary>
        TimeSpan Offset { get; }

        /// <summary>
        /// Whether a GPS anomaly has been detected in the file.
        /// </summary>
        bool Detected { get; }

        /// <summary>
        /// The time at which the anomaly finishes.
        /// </summary>
        TimeSpan EndOfAnomaly { get; }

        /// <summary>
        /// Indicates that an anomaly has been detected in the file.
        /// </summary>
        /// <param name="timestamp">The offset at which the anomaly begins.</param>
        void SetAnomalyDetected(TimeSpan timestamp);

        /// <summary>
        /// Determines whether the supplied channel ID has been corrected.
        /// </summary>
        /// <param name="channelId">The channel ID to check.</param>
        /// <returns>Whether the specified <paramref name="channelId"/> has been corrected.</returns>
        bool HasCorrected(int channelId);
    }
}
