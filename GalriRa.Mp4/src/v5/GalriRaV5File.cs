using GalriRa.Mp4.v5.Boxes;
using GalriRa.DataAccess.Mp4;
using System;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// Represents the default implementation of the <see cref="IGalriRaV5File"/> interface.
    /// </summary>
    public class GalriRaV5File : GalriRaFile<GalriRaBox>, IGalriRaV5File
    {
        #region Constructors

        /// <summary>
        /// Constructs a new instance of the
        /// <see cref="GalriRaV5File"/> class
        /// for the provided <paramref name="duration"/>,
        /// <paramref name="mp4File"/>,
        /// <paramref name="track"/> and
        /// <paramref name="galriRaBox"/>.
        /// </summary>
        /// <param name="duration">Duration of file.</param>
        /// <param name="mp4File">Mp4 file.</param>
        /// <param name="track">File track.</param>
        /// <param name="galriRaBox">GalriRa box.</param>
        public GalriRaV5File(TimeSpan duration,
                                IMp4File mp4File,
                                Track track,
                                GalriRaBox galriRaBox)
            : base(duration, mp4File, track, GalriRaFileVersions.V5, galriRaBox)
        {
        }
        #endregion
    }
}
