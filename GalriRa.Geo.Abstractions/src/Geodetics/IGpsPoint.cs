/*
 * GPS point that adds altitude to the 2D point and supports equality and cloning; its Latitude and
 * Longitude are redeclared.
 */
using Qualefen.Data;

namespace GalriRa.Geo.Geodetics;

public interface IGpsPoint : IGpsPoint2D, IEquatable<IGpsPoint>, ICloneable<IGpsPoint>
{
    double Latitude { get; }

    double Longitude { get; }

    double Altitude { get; }
}
