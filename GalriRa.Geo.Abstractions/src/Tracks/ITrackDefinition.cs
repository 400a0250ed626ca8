/*
 * Geometry of a track: type tag, direction, length, minimum, maximum and center points, markers
 * and ordered segments, with equality and cloning.
 */
using Qualefen.Data;
using GalriRa.Persistence.InternalDocuments;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Tracks;

public interface ITrackDefinition : IEquatable<ITrackDefinition>, ICloneable<ITrackDefinition>
{
    TrackTypeTag TrackTypeTag { get; }

    TrackDirection TrackDirection { get; }

    double Length { get; }

    IGpsPoint MinimumPoint { get; }

    IGpsPoint MaximumPoint { get; }

    IGpsPoint CenterPoint { get; }

    IReadOnlyList<ITrackMarker> Markers { get; }

    IReadOnlyList<ITrackSegment> Segments { get; }
}
