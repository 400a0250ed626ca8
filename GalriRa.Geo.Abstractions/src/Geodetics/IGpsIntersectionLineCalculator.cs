/*
 * Builds a line through a GPS point at a given heading, returned as left and right end points,
 * with one overload taking an explicit length.
 */
namespace GalriRa.Geo.Geodetics;

public interface IGpsIntersectionLineCalculator
{
    (IGpsPoint Left, IGpsPoint Right) CalculateIntersectionLineWithLength(IGpsPoint gpsPoint, double heading, double length);
    (IGpsPoint Left, IGpsPoint Right) CalculateIntersectionLine(IGpsPoint gpsPoint, double heading);
}
