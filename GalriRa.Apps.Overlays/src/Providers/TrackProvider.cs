/*
 * Looks up the track for an outing by forwarding to the tracks service. The service's success flag
 * and track tuple are returned to the overlays as they are.
 */
namespace GalriRa.Apps.Overlays.Providers;

using GalriRa.DataAccess.Documents;

using Apps.Services;

using Qualefen.Extensions;

using Geo.Tracks;

using GalriRa.Overlays.Performance.Common.Providers;

public class TrackProvider : ITrackProvider
{
    private readonly ITracksService m_tracksService;

    public TrackProvider( ITracksService tracksService ) =>
        m_tracksService = tracksService.ThrowIfNull( nameof(tracksService) );

    public (bool Success, ITrack Track) TryGetTrackFor( IOuting outing ) =>
        m_tracksService.TryGetTrackFor( outing );
}
