/*
 * Reads a list of track markers from GPX XML. ReadMarkers moves the reader to the first markers
 * element. For every marker start element found before the closing markers tag, it hands the
 * reader to ReadMarker, which consumes nodes up to that marker's end tag. Each marker's type tag
 * and its start and end coordinates are collected and range-checked, then turned into points by
 * the injected point factory and combined by the marker factory. The returned list keeps document
 * order and is empty when the markers element has no marker children.
 */
namespace GalriRa.Geo.Gpx.Parsers;

using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Tags.Schema;
using GalriRa.Tags;
using Qualefen.Extensions;
using Qualefen.Xml;
using System.Collections.Generic;
using System.Xml;

using static Qualefen.Extensions.ThrowHelper;

/// <summary>
/// The GPX track markers parser.
/// </summary>
public sealed class GpxTrackMarkersParser : GpxElementParser, IGpxTrackMarkersParser
{
    private readonly TrackMarkerFactory m_trackMarkerFactory;
    private readonly GpsPointWithoutAltitudeFactory m_gpsPointFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="GpxTrackMarkersParser"/> class.
    /// </summary>
    /// <param name="trackMarkerFactory">Track marker factory.</param>
    /// <param name="gpsPointFactory">GPS point factory.</param>
    public GpxTrackMarkersParser(
        TrackMarkerFactory trackMarkerFactory,
        GpsPointWithoutAltitudeFactory gpsPointFactory)
        : base(@"marker")
    {
        m_trackMarkerFactory = trackMarkerFactory.ThrowIfNull(nameof(trackMarkerFactory));
        m_gpsPointFactory = gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));
    }

    /// <inheritdoc/>
    public IReadOnlyList<ITrackMarker> ReadMarkers(IXmlReader reader)
    {
        reader.ThrowIfNull(nameof(reader));

        List<ITrackMarker> markers = new();

        ReadUntilElement(@"markers", reader);

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement
                && reader.Name == @"markers")
            {
                break;
            }

            if (reader.NodeType == XmlNodeType.Element
                && reader.Name == @"marker")
            {
                markers.Add(ReadMarker(reader));
            }
        }

        return markers;
    }

    /// <summary>
    /// Called with the reader on a marker start element, and leaves it on that marker's end tag, so
    /// the next Read in ReadMarkers continues with the following sibling. A marker with no type tag
    /// element keeps the default tag, and a missing start or end keeps (0, 0).
    /// </summary>
    private ITrackMarker ReadMarker(IXmlReader reader)
    {
        TrackMarkerTypeTag tag = default;
        (double Lat, double Lon) start = default;
        (double Lat, double Lon) end = default;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement
                && reader.Name == @"marker")
            {
                break;
            }

            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.Name)
                {
                    case @"trackMarkerTypeTag":
                        tag = new TrackMarkerTypeTag(GetElementOrThrow<string>(reader));
                        break;
                    case @"start":
                        start.Lat = GetAttributeOrThrow(@"lat", reader);
                        start.Lon = GetAttributeOrThrow(@"lon", reader);
                        break;
                    case @"end":
                        end.Lat = GetAttributeOrThrow(@"lat", reader);
                        end.Lon = GetAttributeOrThrow(@"lon", reader);
                        break;
                }
            }
        }

        ValidateCoordinates(start);
        ValidateCoordinates(end);

        // Both values are tagged as degrees, matching the plain degree attributes that were just
        // range-checked against [-90,90] and [-180,180].
        IGpsPoint startPoint = m_gpsPointFactory(start.Lat, UnitTags.Degree, start.Lon, UnitTags.Degree);
        IGpsPoint endPoint = m_gpsPointFactory(end.Lat, UnitTags.Degree, end.Lon, UnitTags.Degree);

        return m_trackMarkerFactory(tag, startPoint, endPoint);
    }
}
