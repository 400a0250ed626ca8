/*
 * Cartesian point contract that adds equality with other two-dimensional cartesian points.
 */
namespace GalriRa.Geo.Geodetics;

public interface ICartesianPoint2D : ICartesianPoint, IEquatable<ICartesianPoint2D>
{
}
