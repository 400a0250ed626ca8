using System;
using System.Threading;
using Qualefen.Extensions;
using Qualefen.IO;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.Mp4.Extensions;

namespace GalriRa.Mp4
{
    /// <summary>
    /// Provides the ability to distinguish between v4.X and v5.X recordings by parsing the supplied <see cref="Mp4File"/>.
    /// </summary>
    public interface IGalriRaFileVersionParser
    {
        /// <summary>
        /// Attempts to read the supplied <paramref name="filePath"/> as an <see cref="IMp4File"/> and read the version number that is embedded
        /// in it. If the version number cannot be read, then it is determined to be a v4.X recording, otherwise it will be a v5.X recording.
        /// </summary>
        /// <param name="filePath">The path to the file.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> instance used to signal that further execution of the operation is to be aborted.</param>
        /// <returns>True if the operation was successful, along with the recording version and an instance of <see cref="IMp4File"/>, otherwise false.</returns>
        (bool Success, Version Version, IMp4File Mp4File) TryParse(string filePath, CancellationToken cancellationToken = default);
    }
}
