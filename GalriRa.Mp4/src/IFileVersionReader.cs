using System;
using System.Threading;
using Qualefen.IO;
using GalriRa.DataAccess.Mp4;

namespace GalriRa.Mp4
{
    /// <summary>
    /// Describes a component that reads the recording version embedded in an <see cref="IMp4File"/>.
    /// </summary>
    public interface IFileVersionReader
    {
        /// <summary>
        /// Attempts to read the recording version from the supplied <paramref name="mp4File"/>.
        /// </summary>
        /// <param name="mp4File">The <see cref="IMp4File"/> instance.</param>
        /// <param name="streamReader">The <see cref="IStreamReader"/> instance used to read the underlying stream.</param>
        /// <param name="cancellationToken">Used to signal a cancellation request to the operation.</param>
        /// <returns>True if the operation was successful, along with the recording version, otherwise false.</returns>
        (bool Success, Version Version) TryRead(IMp4File mp4File, IStreamReader streamReader, CancellationToken cancellationToken = default);
    }
}
