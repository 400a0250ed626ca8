/*
 * Produces a GPS point for a fraction between two given GPS points.
 */
namespace GalriRa.Geo.Geodetics.Interpolation;

public interface IGpsPointInterpolator
{
    IGpsPoint Interpolate(IGpsPoint previousPoint, IGpsPoint nextPoint, double fraction);
}
