using System;
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v4;
using GalriRa.Mp4.v5;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.Mp4
{
    /// <summary>
    /// An implementation of <see cref="IGalriRaFile{TGalriRaBox}" />.
    /// </summary>
    /// <typeparam name="TGalriRaBox">Generic GalriRa box type.</typeparam>
    public class GalriRaFile<TGalriRaBox> : IGalriRaFile<TGalriRaBox>
    where TGalriRaBox : class
    {
        /// <summary>
        /// Initializes a new instance of <see cref="GalriRaFile{TGalriRaBox}" />.
        /// </summary>
        /// <param name="duration">The duration of the file.</param>
        /// <param name="mp4File">The MP4 file.</param>
        /// <param name="track">The GalriRa track.</param>
        /// <param name="version">The file version.</param>
        /// <param name="galriRaBox">Version specific GalriRa box.</param>
        public GalriRaFile(TimeSpan duration, 
            IMp4File mp4File, 
            Track track, 
            Version version,
            TGalriRaBox galriRaBox)
        {
            // Duration must be strictly positive; a zero-length recording is rejected here so
            // every file instance carries a usable length.
            if (duration <= TimeSpan.Zero)
            {
                throw new ArgumentException("duration should not be negative or zero.");
            }

            Duration = duration;
            // Null checks run after the duration check, so a bad duration is reported before any
            // null argument.
            Mp4File = mp4File.ThrowIfNull(nameof(mp4File));
            GalriRaTrack = track.ThrowIfNull(nameof(track));
            Version = version.ThrowIfNull(nameof(version));
            GalriRaBox = galriRaBox.ThrowIfNull(nameof(galriRaBox));
        }

        /// <inheritdoc />
        public TimeSpan Duration { get; }

        /// <inheritdoc />
        public IMp4File Mp4File { get; }

        /// <inheritdoc />
        public Track GalriRaTrack { get; }

        /// <inheritdoc />
        public Version Version { get; }
        
        /// <inheritdoc />
        public TGalriRaBox GalriRaBox { get; }
    }
}
