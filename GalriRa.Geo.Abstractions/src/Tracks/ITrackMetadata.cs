/*
 * Track metadata: name, creation time, and minimum, maximum and center points.
 */
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks;

public interface ITrackMetadata
{
    string Name { get; }

    DateTimeOffset CreationTime { get; }

    IGpsPoint MinimumPoint { get; }

    IGpsPoint MaximumPoint { get; }

    IGpsPoint CenterPoint { get; }
}
