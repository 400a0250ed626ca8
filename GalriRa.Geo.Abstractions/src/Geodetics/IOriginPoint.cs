/*
 * Maps coordinates to values relative to an origin; OriginPointFactory builds one from a GPS
 * origin point.
 */
namespace GalriRa.Geo.Geodetics;

public interface IOriginPoint
{
    double GetRelativeX(double x, double y);
    double GetRelativeY(double x, double y, double z);
    double GetRelativeZ(double x, double y, double z);
}

public delegate IOriginPoint OriginPointFactory(IGpsPoint originGPSPoint);
