using System;
using GalriRa.DataAccess.Mp4;

namespace GalriRa.Mp4
{
    /// <summary>
    /// Describes a file that primarily contains data collected from an GalriRa, such as a recording.
    /// </summary>
    public interface IGalriRaFile
    {
        /// <summary>
        /// Gets the duration of the GalriRa file.
        /// </summary>
        TimeSpan Duration { get; }

        /// <summary>
        /// Gets the MP4 file to which this <see cref="IGalriRaFile"/> instance belongs.
        /// </summary>
        IMp4File Mp4File { get; }

        /// <summary>
        /// Gets the track that holds the content specific to <see cref="IGalriRaFile"/> instances.
        /// </summary>
        Track GalriRaTrack { get; }

        /// <summary>
        /// Gets the recording version.
        /// </summary>
        Version Version { get; }
    }
}
