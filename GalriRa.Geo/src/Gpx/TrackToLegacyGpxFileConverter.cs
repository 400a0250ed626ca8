/*
 * Writes a track definition as a simple GPX document with a single track. WriteAsync creates a
 * writer on the output stream, and WriteGpxElementAsync builds the tree. The tree has a gpx root
 * with version and creator, a metadata element with the bounding box and an optional UTC time, and
 * a trk element. The trk element holds the name, a summary comment, the track type and one trkseg
 * with the points of every segment. Coordinates and headings are stored in radians and converted
 * to degrees as they are formatted, always with the invariant culture, so the decimal separator is
 * a dot.
 */
namespace GalriRa.Geo.Gpx;

using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Tags.Schema;
using GalriRa.Tags;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Infrastructure;
using Qualefen.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Xml;

using static Qualefen.Extensions.ThrowHelper;

/// <summary>
/// Converter of track to legacy GPX file.
/// </summary>
public class TrackToLegacyGpxFileConverter : ITrackToLegacyGpxFileConverter
{
    /// <summary>
    /// Only these two track types can be written; WriteTypeElementAsync throws for any other tag.
    /// </summary>
    private static readonly IReadOnlyDictionary<TrackTypeTag, string> s_trackTypeFormats = new Dictionary<TrackTypeTag, string>()
    {
        { TrackTypeTags.Circuit, @"Circuit" },
        { TrackTypeTags.Autocross, @"Autocross" }
    };

    /// <summary>
    /// GPX 1.1 XML namespace.
    /// </summary>
    private const string s_gpxNamespace = @"http://www.topografix.com/GPX/1/1";

    /// <summary>
    /// Version 1.1 attribute value.
    /// </summary>
    private const string s_versionAttributeValue = @"1.1";

    private const string s_commentElementName = @"cmt";
    private const string s_courseElementName = @"course";

    /// <summary>
    /// The separators and the trailing Z are quoted literals; the value is converted to UTC before
    /// formatting, so the Z suffix matches it.
    /// </summary>
    private const string s_timeFormat = @"yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";

    private const string s_latLonFormat = @"F10";

    private const string s_elevationFormat = @"F6";

    private const string s_courseFormat = @"F2";

    private static readonly XmlWriterSettings s_settings = new()
    {
        Indent = true,
        OmitXmlDeclaration = true,
        Async = true
    };

    private readonly string m_creator;
    private readonly IXmlWriterFactory m_xmlWriterFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="TrackToLegacyGpxFileConverter"/> class.
    /// </summary>
    /// <param name="assemblyInfoReader">The assembly info reader instance.</param>
    /// <param name="xmlWriterFactory">The XML writer factory instance.</param>
    public TrackToLegacyGpxFileConverter(
        IAssemblyInfoReader assemblyInfoReader,
        IXmlWriterFactory xmlWriterFactory)
    {
        m_creator = assemblyInfoReader.ThrowIfNull(nameof(assemblyInfoReader)).ApplicationName;

        m_xmlWriterFactory = xmlWriterFactory.ThrowIfNull(nameof(xmlWriterFactory));
    }

    /// <inheritdoc/>
    public async Task WriteAsync(
        Stream outputStream,
        ITrackDefinition trackDefinition,
        string trackName,
        DateTime? timestamp)
    {
        outputStream.ThrowIfNull(nameof(outputStream));
        trackDefinition.ThrowIfNull(nameof(trackDefinition));

        using IXmlWriter writer = m_xmlWriterFactory.Create(outputStream, s_settings);

        // A null or empty track name and a null timestamp are accepted; the matching element is
        // simply left out.
        await WriteGpxElementAsync(writer, trackDefinition, trackName, timestamp).ConfigureAwait(false);
    }

    private async Task WriteGpxElementAsync(
        IXmlWriter writer,
        ITrackDefinition trackDefinition,
        string trackName,
        DateTime? timestamp)
    {
        await writer.WriteStartElementAsync(@"gpx", s_gpxNamespace).ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"version", s_versionAttributeValue).ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"creator", m_creator).ConfigureAwait(false);

        await WriteMetadataElementAsync(writer, trackDefinition, timestamp).ConfigureAwait(false);

        await WriteTrackElementAsync(writer, trackDefinition, trackName).ConfigureAwait(false);

        await writer.WriteEndElementAsync().ConfigureAwait(false);
    }

    private static async Task WriteMetadataElementAsync(
        IXmlWriter writer,
        ITrackDefinition trackDefinition,
        DateTime? timestamp)
    {
        await writer.WriteStartElementAsync(@"metadata").ConfigureAwait(false);

        // MinimumPoint and MaximumPoint give the corners of the bounding box; their coordinates
        // are in radians and become degree strings through FormatLatLon.
        IGpsPoint min = trackDefinition.MinimumPoint;
        IGpsPoint max = trackDefinition.MaximumPoint;
        await writer.WriteStartElementAsync(@"bounds").ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"minlat", FormatLatLon(min.Latitude)).ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"minlon", FormatLatLon(min.Longitude)).ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"maxlat", FormatLatLon(max.Latitude)).ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"maxlon", FormatLatLon(max.Longitude)).ConfigureAwait(false);
        await writer.WriteEndElementAsync().ConfigureAwait(false);

        if (timestamp.HasValue)
        {
            // ToUniversalTime leaves a UTC value unchanged and treats Local and Unspecified values
            // as local time, shifting them by the machine's offset before formatting.
            await writer.WriteElementAsync(@"time", timestamp.Value.ToUniversalTime().ToString(s_timeFormat, CultureInfo.InvariantCulture)).ConfigureAwait(false);
        }

        await writer.WriteEndElementAsync().ConfigureAwait(false);
    }

    private static async Task WriteTrackElementAsync(
        IXmlWriter writer,
        ITrackDefinition trackDefinition,
        string trackName)
    {
        await writer.WriteStartElementAsync(@"trk").ConfigureAwait(false);

        await WriteNameElementAsync(writer, trackName).ConfigureAwait(false);

        await WriteStartPointCommentElementAsync(writer, trackDefinition).ConfigureAwait(false);
        // If the type lookup throws, the name and comment elements have already been written to
        // the writer.
        await WriteTypeElementAsync(writer, trackDefinition).ConfigureAwait(false);
        await WriteTrackSegmentElementAsync(writer, trackDefinition).ConfigureAwait(false);

        await writer.WriteEndElementAsync().ConfigureAwait(false);
    }

    private static async Task WriteNameElementAsync(
        IXmlWriter writer,
        string trackName)
    {
        if (!string.IsNullOrEmpty(trackName))
        {
            await writer.WriteElementAsync(@"name", trackName).ConfigureAwait(false);
        }
    }

    private static async Task WriteStartPointCommentElementAsync(
        IXmlWriter writer,
        ITrackDefinition trackDefinition)
    {
        // The comment is written only when the first segment has at least one point; a track whose
        // first segment is empty gets no comment, even if later segments have points.
        if (TryGetFirstPoint(trackDefinition, out ITrackPoint point))
        {
            string lat = FormatLatLon(point.GpsPoint.Latitude);

            string lon = FormatLatLon(point.GpsPoint.Longitude);

            string course = FormatCourse(point.Heading, s_latLonFormat);

            // numpoints counts the points across all segments, which matches the number of trkpt
            // elements written; for example, segments of 2 and 3 points give numpoints="5".
            int count = trackDefinition.Segments
                .SelectMany(s => s.Points)
                .Count();

            await writer.WriteElementAsync(
                s_commentElementName,
                $"marklatdegs=\"{lat}\" marklondegs=\"{lon}\" markcourse=\"{course}\" numpoints=\"{count}\"")
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Looks only at the first point of the first segment and reports success by whether one was
    /// found; the out value is null when it returns false.
    /// </summary>
    private static bool TryGetFirstPoint(
        ITrackDefinition trackDefinition,
        out ITrackPoint trackPoint)
    {
        trackPoint = null;

        IReadOnlyList<ITrackSegment> segments = trackDefinition.Segments;
        if (segments.Any())
        {
            IReadOnlyList<ITrackPoint> points = segments[0].Points;
            if (points.Any())
            {
                trackPoint = points[0];
            }
        }

        return trackPoint is not null;
    }

    private static async Task WriteTypeElementAsync(
        IXmlWriter writer,
        ITrackDefinition trackDefinition)
    {
        if (!s_trackTypeFormats.TryGetValue(trackDefinition.TrackTypeTag, out string trackTypeTagFormat))
        {
            // The exception message carries only the property name, not the tag value that was not
            // found.
            throw new InvalidOperationException(nameof(trackDefinition.TrackTypeTag));
        }

        await writer.WriteElementAsync(@"type", trackTypeTagFormat).ConfigureAwait(false);
    }

    private static async Task WriteTrackSegmentElementAsync(
        IXmlWriter writer,
        ITrackDefinition trackDefinition)
    {
        await writer.WriteStartElementAsync(@"trkseg").ConfigureAwait(false);

        // Point numbers start at 1 and continue across segments, because all segments are
        // flattened into one trkseg; with segments of 2 and 3 points the names run from 1 to 5.
        int name = 1;
        foreach (ITrackSegment segment in trackDefinition.Segments)
        {
            foreach (ITrackPoint point in segment.Points)
            {
                await WriteTrackPointElementAsync(writer, point, name++).ConfigureAwait(false);
            }
        }

        await writer.WriteEndElementAsync().ConfigureAwait(false);
    }

    private static async Task WriteTrackPointElementAsync(
        IXmlWriter writer,
        ITrackPoint point,
        int name)
    {
        IGpsPoint gpsPoint = point.GpsPoint;

        await writer.WriteStartElementAsync(@"trkpt").ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"lat", FormatLatLon(gpsPoint.Latitude)).ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"lon", FormatLatLon(gpsPoint.Longitude)).ConfigureAwait(false);
        // Altitude is written in metres with six decimals, and the course uses the two-decimal
        // default, so a heading of π radians becomes "180.00".
        await writer.WriteElementAsync(@"ele", FormatElevation(gpsPoint.Altitude)).ConfigureAwait(false);
        await writer.WriteElementAsync(s_courseElementName, FormatCourse(point.Heading, s_courseFormat)).ConfigureAwait(false);
        await writer.WriteElementAsync(@"name", $"{name}").ConfigureAwait(false);
        await writer.WriteEndElementAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// The input is in radians and the output is in degrees with ten fixed decimals; for example,
    /// π/4 becomes "45.0000000000".
    /// </summary>
    private static string FormatLatLon(double radians)
    {
        return Qualefen.Data.Math.RadiansToDegrees(radians).ToString(s_latLonFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Elevation is only formatted, not converted: 12.5 becomes "12.500000".
    /// </summary>
    private static string FormatElevation(double metres)
    {
        return metres.ToString(s_elevationFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Converts a heading from radians to degrees; callers may pass another format string, as the
    /// start point comment writer does, and otherwise two decimals are used.
    /// </summary>
    internal static string FormatCourse(double radians, string format = s_courseFormat)
    {
        return Qualefen.Data.Math.RadiansToDegrees(radians).ToString(format, CultureInfo.InvariantCulture);
    }
}
