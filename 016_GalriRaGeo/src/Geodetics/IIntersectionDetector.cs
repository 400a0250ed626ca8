using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Geodetics;

public interface IIntersectionDetector
{
    (bool, IEnumerable<IIntersection>) DetectIntersections((IGpsPoint, IGpsPoint) intersectionLine,
        IEnumerable<IGpsPoint> points);

    (bool, IReadOnlyList<IReadOnlyList<IIntersection>>) DetectConsecutiveIntersectionsAsList(
        IReadOnlyList<(IGpsPoint, IGpsPoint)> intersectionLines,
        IEnumerable<IGpsPoint> points);

    /// <summary>
    /// Replaced by the list form; this one keys the crossings by line index.
    /// </summary>
    [Obsolete("Use DetectConsecutiveIntersectionsAsList() instead.")]
    (bool, IReadOnlyDictionary<int, List<IIntersection>>) DetectConsecutiveIntersections(
        IReadOnlyList<(IGpsPoint, IGpsPoint)> intersectionLines,
        IEnumerable<IGpsPoint> points);

    [Obsolete("Use DetectConsecutiveIntersectionsAsList() instead.")]
    (bool, double) DetectIntersectionAndCalculateFraction((ICartesianPoint2D, ICartesianPoint2D) relativeIntersection,
        (IGpsPoint, IGpsPoint) otherLine);
}

/// <summary>
/// Detectors are made per origin point, since crossings are worked out relative to it.
/// </summary>
public delegate IIntersectionDetector IntersectionDetectorFactory(IGpsPoint originGpsPoint);
