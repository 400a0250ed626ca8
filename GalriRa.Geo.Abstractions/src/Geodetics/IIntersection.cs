/*
 * Describes where a path crossed a line: the path points before and after the crossing, the
 * crossing point itself, and its fractional position between those two points. IntersectionFactory
 * builds one from these four values.
 */
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Geodetics;

public interface IIntersection
{
    IGpsPoint PreviousPoint { get; }

    IGpsPoint NextPoint { get; }

    IGpsPoint IntersectionPoint { get; }

    double FractionBetweenPreviousAndNext { get; }
}

public delegate IIntersection IntersectionFactory(IGpsPoint previousPoint, IGpsPoint nextPoint, IGpsPoint intersectionPoint, double fractionBetweenPreviousAndNext);
