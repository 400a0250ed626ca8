/*
 * Latitude and longitude, plus separate degree-valued properties, with equality between 2D points.
 */
namespace GalriRa.Geo.Geodetics;

public interface IGpsPoint2D : IEquatable<IGpsPoint2D>
{
    double Latitude { get; }
    double Longitude { get; }
    double LatitudeDegrees { get; }
    double LongitudeDegrees { get; }
}
