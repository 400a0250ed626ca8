/*
 * Asynchronously writes a GalriRa track into an MP4 file; the cancellation token is optional.
 */
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Mp4;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IGalriRaTrackWriter
{
    Task WriteAsync(IGalriRaTrack track, IMp4File mp4File, CancellationToken cancellationToken = default);
}
