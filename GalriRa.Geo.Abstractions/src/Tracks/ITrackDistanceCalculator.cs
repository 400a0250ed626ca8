/*
 * Computes minimum, maximum and center points from segments or from loose GPS points. The fuller
 * variant also returns the track length and a segment list labelled adjustedSegments.
 */
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks;

public interface ITrackDistanceCalculator
{
    (double length, IGpsPoint minimumPoint, IGpsPoint maximumPoint, IGpsPoint centerPoint, IReadOnlyList<ITrackSegment> adjustedSegments)
        CalculateDistanceMinMaxAndCenterPoints(IReadOnlyList<ITrackSegment> trackSegments);

    (IGpsPoint minimumPoint, IGpsPoint maximumPoint, IGpsPoint centerPoint) CalculateMinMaxAndCenterPoints(
        IReadOnlyList<ITrackSegment> trackSegments);

    (IGpsPoint minimumPoint, IGpsPoint maximumPoint, IGpsPoint centerPoint) CalculateMinMaxAndCenterPoints(
        IEnumerable<IGpsPoint> gpsPoints);
}
