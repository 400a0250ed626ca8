/*
 * Converts GPS points to XY relative to a datum point, or to Earth-centered XYZ.
 */
namespace GalriRa.Geo.Geodetics;

public interface IWGS84Calculator
{
    ICartesianPoint2D CalculateRelativeXY(IGpsPoint datumPoint, IGpsPoint point);

    ICartesianPoint3D CalculateEarthCenteredXYZ(IGpsPoint point);
}
