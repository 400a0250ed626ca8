/*
 * Tries to create markers for segments of a given track type, reporting success in the tuple.
 */
using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Tracks;

public interface ITrackMarkerGenerator
{
    (bool successful, IReadOnlyList<ITrackMarker> markers) TryGenerate(IReadOnlyList<ITrackSegment> trackSegments, TrackTypeTag trackTypeTag);
}
