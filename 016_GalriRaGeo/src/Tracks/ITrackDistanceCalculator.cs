using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks;

public interface ITrackDistanceCalculator
{
    (double length, IGpsPoint minimumPoint, IGpsPoint maximumPoint, IGpsPoint centerPoint, IReadOnlyList<ITrackSegment>)
        CalculateDistanceMinMaxAndCenterPoints(IReadOnlyList<ITrackSegment> trackSegments);

    (IGpsPoint minimumPoint, IGpsPoint maximumPoint, IGpsPoint centerPoint) CalculateMinMaxAndCenterPoints(
        IReadOnlyList<ITrackSegment> trackSegments);

    (IGpsPoint minimumPoint, IGpsPoint maximumPoint, IGpsPoint centerPoint) CalculateMinMaxAndCenterPoints(
        IEnumerable<IGpsPoint> gpsPoints);
}
