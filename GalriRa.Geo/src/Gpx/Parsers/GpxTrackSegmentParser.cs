/*
 * Reads a GPX track segment element into a segment object, handing each track point to the point
 * parser and picking up an optional name and type tag along the way. A segment with fewer than two
 * points is rejected.
 */
using GalriRa.Geo.Tracks;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Xml;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace GalriRa.Geo.Gpx.Parsers
{
    public sealed class GpxTrackSegmentParser : GpxElementParser, IGpxTrackSegmentParser
    {
        public GpxTrackSegmentParser(IGpxTrackPointParser gpxTrackPointParser, TrackSegmentFactory trackSegmentFactory) : base("trkseg")
        {
            m_gpxTrackPointParser = gpxTrackPointParser.ThrowIfNull(nameof(gpxTrackPointParser));
            m_trackSegmentFactory = trackSegmentFactory.ThrowIfNull(nameof(trackSegmentFactory));
        }

        /// <summary>
        /// previousTrackPoint starts as the last point of the prior segment and then moves to each
        /// appended point, so the point parser always sees the point just before the one it reads.
        /// </summary>
        public ITrackSegment ReadSegment(IXmlReader reader, ITrackPoint? previousTrackPoint)
        {
            reader.ThrowIfNull(nameof(reader));

            var name = s_defaultName;
            // Stays at default when no trackSegmentTypeTag element appears, which makes the track
            // parser run its legacy adjuster.
            var typeTag = default(TrackSegmentTypeTag);
            var trackPoints = new List<ITrackPoint>();

            GpxElementParser.ReadUntilElement("trkseg", reader);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "trkseg")
                {
                    break;
                }

                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                switch (reader.Name)
                {
                    case "trkpt":
                        m_gpxTrackPointParser.ReadAndAppendPoint(reader, trackPoints, previousTrackPoint);
                        previousTrackPoint = trackPoints.Last();
                        break;
                    case "name":
                        name = GetElementOrThrow<string>(reader);
                        break;
                    case "trackSegmentTypeTag":
                        typeTag = new TrackSegmentTypeTag(GetElementOrThrow<string>(reader));
                        break;
                }
            }

            // Zero or one parsed point throws GpxParsingException.
            if (trackPoints.Count < 2)
            {
                throw new GpxParsingException("A track segment should have at least two track points.");
            }

            return m_trackSegmentFactory.Invoke(name, typeTag, trackPoints);
        }

        [ExcludeFromCodeCoverage]
        public ITrackSegment ReadSegments(IXmlReader reader)
        {
            // Starts without a previous point, so the first point's distance begins at 0.
            return ReadSegment(reader, null);
        }

        private const string s_defaultName = "Default Segment";

        private readonly IGpxTrackPointParser m_gpxTrackPointParser;
        private readonly TrackSegmentFactory m_trackSegmentFactory;
    }
}
