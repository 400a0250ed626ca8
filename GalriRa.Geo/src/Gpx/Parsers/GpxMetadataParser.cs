/*
 * Parses a GPX metadata block from an XML reader into a track metadata object. ReadContent moves
 * the reader to the first metadata start element, then reads child nodes until the matching end
 * element. Along the way it picks out name, time, bounds and center, and ignores any other
 * element. The bounds and center values are checked against the latitude and longitude ranges, and
 * then all collected values go to the injected factory. Missing or unreadable content in a
 * recognised element raises a parsing exception through the base class helpers.
 */
namespace GalriRa.Geo.Gpx.Parsers;

using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using Qualefen.Xml;
using System;
using System.Xml;

using static Qualefen.Extensions.ThrowHelper;

/// <summary>
/// GPX metadata parser.
/// </summary>
public sealed class GpxMetadataParser : GpxElementParser, IGpxMetadataParser
{
    private readonly TrackMetadataFactory m_trackMetadataFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="GpxMetadataParser"/> class.
    /// </summary>
    /// <param name="trackMetadataFactory">The track metadata factory.</param>
    public GpxMetadataParser(
        TrackMetadataFactory trackMetadataFactory)
        : base(@"metadata")
    {
        m_trackMetadataFactory = trackMetadataFactory.ThrowIfNull(nameof(trackMetadataFactory));
    }

    /// <inheritdoc/>
    public ITrackMetadata ReadContent(IXmlReader reader)
    {
        reader.ThrowIfNull(nameof(reader));

        // Values stay at their defaults when their element is absent: name stays null, the
        // timestamp stays the default DateTimeOffset, and each coordinate pair stays (0, 0), which
        // passes validation.
        string name = default;
        DateTimeOffset timestamp = default;

        (double Lat, double Lon) minPos = default;
        (double Lat, double Lon) maxPos = default;
        (double Lat, double Lon) center = default;

        ReadUntilElement(@"metadata", reader);

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement
                && reader.Name == @"metadata")
            {
                break;
            }

            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.Name)
                {
                    case @"name":
                        name = GetElementOrThrow<string>(reader);
                        break;
                    case @"time":
                        timestamp = GetElementOrThrow<DateTimeOffset>(reader);
                        break;
                    case @"bounds":
                        // All four bounds attributes are required; the first one missing throws an
                        // exception that names the element and the attribute, and the later ones
                        // are not read.
                        minPos.Lat = GetAttributeOrThrow(@"minlat", reader);
                        minPos.Lon = GetAttributeOrThrow(@"minlon", reader);
                        maxPos.Lat = GetAttributeOrThrow(@"maxlat", reader);
                        maxPos.Lon = GetAttributeOrThrow(@"maxlon", reader);
                        break;
                    case @"center":
                        center.Lat = GetAttributeOrThrow(@"lat", reader);
                        center.Lon = GetAttributeOrThrow(@"lon", reader);
                        break;
                }
            }
        }

        ValidateCoordinates(minPos);
        ValidateCoordinates(maxPos);
        ValidateCoordinates(center);

        return m_trackMetadataFactory(
            name,
            timestamp,
            minPos,
            maxPos,
            center);
    }
}
