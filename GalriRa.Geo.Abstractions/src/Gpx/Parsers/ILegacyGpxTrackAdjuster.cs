using GalriRa.Geo.Tracks;
using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Gpx.Parsers;

/// <summary>
///     Adjusts legacy tracks and returns with an adjusted set of segments.
/// </summary>
public interface ILegacyGpxTrackAdjuster
{
    /// <summary>
    /// Uses the track type to decide how the legacy segments are reshaped.
    /// </summary>
    IReadOnlyList<ITrackSegment> Adjust(IEnumerable<ITrackSegment> trackSegments, TrackTypeTag trackTypeTag);
}
