/*
 * Parser contracts for markers, whole tracks and metadata, each reading from an IXmlReader and
 * naming its root element through IGpxElementParser. Track parsing needs a user id, while track id
 * and name are optional.
 */
using System.Xml.Schema;
using GalriRa.Geo.Tracks;
using Qualefen.Xml;

namespace GalriRa.Geo.Gpx.Parsers;

public interface IGpxTrackMarkersParser : IGpxElementParser
{
    IReadOnlyList<ITrackMarker> ReadMarkers(IXmlReader reader);
}

public interface IGpxTrackParser : IGpxElementParser
{
    ITrack ReadContent(IXmlReader reader, Guid userId, Guid? trackId = default, string? name = default);
}

public interface IGpxMetadataParser : IGpxElementParser
{
    ITrackMetadata ReadContent(IXmlReader reader);
}
