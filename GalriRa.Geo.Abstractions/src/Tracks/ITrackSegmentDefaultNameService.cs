/*
 * Creates default segment names from a list of time region types.
 */
using Qualefen.TimeRegions;

namespace GalriRa.Geo.Tracks;

public interface ITrackSegmentDefaultNameService
{
    IEnumerable<string> CreateNames(IReadOnlyList<TimeRegionType> segments);
}
