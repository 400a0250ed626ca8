/*
 * One recorded point: its GPS position with heading, distance and an optional satellite count,
 * supporting equality and cloning.
 */
using Qualefen.Data;
using GalriRa.Persistence.InternalDocuments;
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks;

public interface ITrackPoint : IEquatable<ITrackPoint>, ICloneable<ITrackPoint>
{
    IGpsPoint GpsPoint { get; }

    double Heading { get; }

    double Distance { get; }

    byte? NumberOfSatellites { get; }
}
