using System;

namespace GalriRa.Mp4
{
    /// <summary>
    /// Describes the metadata that accompanies a file recording.
    /// </summary>
    public interface IRecordingMetadata
    {
        /// <summary>
        /// Gets a <see cref="Guid"/> that identifies the outing to which the recording is associated.
        /// </summary>
        Guid OutingId { get; }

        /// <summary>
        /// Gets the amount of time (in ticks) that the video recording starts before the <see cref="IOuting.StartTimestamp"/> time.
        /// </summary>
        long OffsetOfVideoToOutingStart { get; }
    }
}
