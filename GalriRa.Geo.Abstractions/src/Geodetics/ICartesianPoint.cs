/*
 * Planar X and Y coordinates, which ICartesianPoint3D extends with Z.
 */
namespace GalriRa.Geo.Geodetics;

public interface ICartesianPoint
{
    double X { get; }
    double Y { get; }
}
