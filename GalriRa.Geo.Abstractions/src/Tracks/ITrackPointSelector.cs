using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks;

/// <summary>
///   Finds the nearest point to <paramref name="target"/> within a collection of <see cref="IGpsPoint"/> points. 
/// </summary>
public interface ITrackPointSelector
{
    (int track, int point) GetNearest(IGpsPoint2D target, IEnumerable<IEnumerable<IGpsPoint2D>> paths, CancellationToken cancellationToken = default);
}
