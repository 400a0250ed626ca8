/*
 * Writer contracts that each emit one part of a track (a point, segment, source, metadata,
 * definition or marker) asynchronously. Each takes the same IXmlWriter, so a caller can compose
 * them to write nested parts into one XML document.
 */
using GalriRa.Geo.Tracks;
using Qualefen.Xml;

namespace GalriRa.Geo.Gpx.Converters;

public interface ITrackPointToGpxConverter
{
    Task WriteAsync(IXmlWriter writer, ITrackPoint trackPoint);
}

public interface ITrackSegmentToGpxConverter
{
    Task WriteAsync(IXmlWriter writer, ITrackSegment trackSegment);
}

public interface ITrackSourceToGpxConverter
{
    Task WriteAsync(IXmlWriter writer, TrackSource trackSource);
}

public interface ITrackMetadataToGpxConverter
{
    Task WriteAsync(IXmlWriter writer, ITrack track);
}

public interface ITrackDefinitionToGpxConverter
{
    Task WriteAsync(IXmlWriter writer, ITrackDefinition trackDefinition);
}

public interface ITrackMarkerToGpxConverter
{
    Task WriteAsync(IXmlWriter writer, ITrackMarker trackMarker);
}
