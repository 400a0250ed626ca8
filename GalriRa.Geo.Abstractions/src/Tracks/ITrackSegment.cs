/*
 * Named, typed list of ordered track points; a track definition holds a list of these.
 */
using Qualefen.Data;
using GalriRa.Persistence.InternalDocuments;
using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Tracks;

public interface ITrackSegment : IEquatable<ITrackSegment>, ICloneable<ITrackSegment>
{
    string Name { get; }

    TrackSegmentTypeTag TrackSegmentTypeTag { get; }

    IReadOnlyList<ITrackPoint> Points { get; }
}
