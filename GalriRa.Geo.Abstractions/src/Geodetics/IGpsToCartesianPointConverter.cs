/*
 * Projects a GPS point into 2D or 3D Cartesian coordinates relative to a given origin point.
 */
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Geodetics;

public interface IGpsToCartesianPointConverter
{
    ICartesianPoint2D Convert2D(IGpsPoint gpsPoint, IOriginPoint originPoint);
    ICartesianPoint3D Convert3D(IGpsPoint gpsPoint, IOriginPoint originPoint);
}
