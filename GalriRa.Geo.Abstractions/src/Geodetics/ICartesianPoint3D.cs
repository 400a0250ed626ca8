/*
 * Three-dimensional Cartesian point: the inherited X and Y plus Z, with equality against other 3D
 * points.
 */
namespace GalriRa.Geo.Geodetics;

public interface ICartesianPoint3D : ICartesianPoint, IEquatable<ICartesianPoint3D>
{
    double Z { get; }
}
