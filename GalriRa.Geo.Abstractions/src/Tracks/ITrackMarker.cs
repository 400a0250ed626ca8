/*
 * Typed marker given by left and right GPS points, the same shape as the intersection line
 * calculator's result.
 */
using Qualefen.Data;
using GalriRa.Persistence.InternalDocuments;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Tracks;

public interface ITrackMarker : IEquatable<ITrackMarker>, ICloneable<ITrackMarker>
{
    TrackMarkerTypeTag TrackMarkerTypeTag { get; }

    IGpsPoint Left { get; }

    IGpsPoint Right { get; }
}
