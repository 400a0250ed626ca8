/*
 * Extracts JPEG stills from a file video source at one time position or at several. Quality
 * defaults to 0.8 and the calls can be cancelled. Results follow a Try pattern: a success flag is
 * returned beside the stream or the stream sequence.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.UI.Video
{
    public interface IVideoImageExtractor
    {
        Task<(bool success, Stream jpegStream)> TryExtractJPEGAsync(
            IFileVideoSource videoSource,
            System.TimeSpan position,
            double quality = 0.8d,
            CancellationToken cancellationToken = default);

        Task<(bool success, IEnumerable<Stream> jpegStreams)> TryExtractJPEGsAsync(
            IFileVideoSource videoSource,
            IEnumerable<System.TimeSpan> positions,
            double quality = 0.8d,
            CancellationToken cancellationToken = default);
    }
}
