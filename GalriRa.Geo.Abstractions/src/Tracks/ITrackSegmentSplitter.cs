/*
 * Contract for dividing one track segment into two parts at a marker.
 */
namespace GalriRa.Geo.Tracks
{
    public interface ITrackSegmentSplitter
    {
        (ITrackSegment First, ITrackSegment Second) Split(
            ITrackSegment segment,
            ITrackMarker marker);
    }
}
