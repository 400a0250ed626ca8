/*
 * Contract for finding where a sequence of GPS points crosses one or more lines, each given as a
 * pair of end points. Every result is paired with a success flag, and the consecutive variant
 * returns one list of intersections per line. A detector is obtained per origin GPS point through
 * IntersectionDetectorFactory.
 */
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Geodetics;

public interface IIntersectionDetector
{
    (bool success, IEnumerable<IIntersection> intersections) DetectIntersections((IGpsPoint p1, IGpsPoint p2) intersectionLine,
        IEnumerable<IGpsPoint> points);

    (bool success, IReadOnlyList<IReadOnlyList<IIntersection>> intersections) DetectConsecutiveIntersectionsAsList(
        IReadOnlyList<(IGpsPoint p1, IGpsPoint p2)> intersectionLines,
        IEnumerable<IGpsPoint> points);

    /// <summary>
    /// Same query as the list variant, but results come back in a dictionary keyed by int, each
    /// value a mutable list.
    /// </summary>
    [Obsolete("Use DetectConsecutiveIntersectionsAsList() instead.")]
    (bool success, IReadOnlyDictionary<int, List<IIntersection>> intersections) DetectConsecutiveIntersections(
        IReadOnlyList<(IGpsPoint p1, IGpsPoint p2)> intersectionLines,
        IEnumerable<IGpsPoint> points);

    /// <summary>
    /// Tests a single line already in Cartesian form against a line given by two GPS points,
    /// returning whether they intersect and a fraction.
    /// </summary>
    [Obsolete("Use DetectConsecutiveIntersectionsAsList() instead.")]
    (bool intersected, double fractionBetweenP1AndP2) DetectIntersectionAndCalculateFraction((ICartesianPoint2D l1p1, ICartesianPoint2D l1p2) relativeIntersection,
        (IGpsPoint l2p1, IGpsPoint l2p2) otherLine);
}

public delegate IIntersectionDetector IntersectionDetectorFactory(IGpsPoint originGpsPoint);
