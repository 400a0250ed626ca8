/*
 * Builds a track object from a GPX track element. The metadata parser reads first and supplies the
 * name and bounding points. The reader is then advanced to the track element, and each child goes
 * to a helper: segments to the segment parser, markers to the markers parser and sources to the
 * source parser, while type, length and direction are read inline. Values the file leaves out are
 * derived afterwards in a fixed order (track type, legacy segment adjustment, markers, direction,
 * then length and bounding points). One of two factories then builds the result, depending on
 * whether an id was supplied.
 */
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GalriRa.Tags;

namespace GalriRa.Geo.Gpx.Parsers
{
    public class GpxTrackParser : GpxElementParser, IGpxTrackParser
    {
        /// <summary>
        /// Every dependency is null-checked here. The Lazy ones are only created on the first use
        /// of Value, so for example the legacy adjuster is never built unless some segment lacks a
        /// type tag.
        /// </summary>
        public GpxTrackParser(TrackDefinitionFactory trackDefinitionFactory, Lazy<TrackFactory> trackFactory, Lazy<TrackWithIdFactory> trackWithIdFactory, IGpxMetadataParser metadataParser,
            IGpxTrackMarkersParser gpxTrackMarkerParser, IGpxTrackSegmentParser gpxTrackSegmentParser, IGpxTrackSourceParser gpxTrackSourcesParser,
            Lazy<IDistanceCalculator> distanceCalculator, Lazy<ILegacyGpxTrackAdjuster> legacyGpxTrackAdjuster, Lazy<ITrackMarkerGenerator> trackMarkerGenerator,
            Lazy<ITrackDirectionCalculator> trackDirectionCalculator, Lazy<ITrackDistanceCalculator> trackDistanceCalculator) : base("trk")
        {
            m_trackDefinitionFactory = trackDefinitionFactory.ThrowIfNull(nameof(trackDefinitionFactory));
            m_trackFactory = trackFactory.ThrowIfNull(nameof(trackFactory));
            m_trackWithIdFactory = trackWithIdFactory.ThrowIfNull(nameof(trackWithIdFactory));
            m_metadataParser = metadataParser.ThrowIfNull(nameof(metadataParser));
            m_gpxTrackMarkersParser = gpxTrackMarkerParser.ThrowIfNull(nameof(gpxTrackMarkerParser));
            m_gpxTrackSegmentParser = gpxTrackSegmentParser.ThrowIfNull(nameof(gpxTrackSegmentParser));
            m_gpxTrackSourcesParser = gpxTrackSourcesParser.ThrowIfNull(nameof(gpxTrackSourcesParser));
            m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
            m_legacyGpxTrackAdjuster = legacyGpxTrackAdjuster.ThrowIfNull(nameof(legacyGpxTrackAdjuster));
            m_trackMarkerGenerator = trackMarkerGenerator.ThrowIfNull(nameof(trackMarkerGenerator));
            m_trackDirectionCalculator = trackDirectionCalculator.ThrowIfNull(nameof(trackDirectionCalculator));
            m_trackDistanceCalculator = trackDistanceCalculator.ThrowIfNull(nameof(trackDistanceCalculator));
        }

        /// <summary>
        /// A non-null name argument overrides the metadata name. Each value still at its sentinel
        /// after the loop (NaN length, the invalid direction, null markers, an all-zero bounding
        /// point) is filled in below. Throws GpxParsingException when no segment is read or markers
        /// cannot be generated.
        /// </summary>
        public ITrack ReadContent(IXmlReader reader, Guid userId, Guid? trackId = null, string name = null)
        {
            reader.ThrowIfNull(nameof(reader));
            var metadata = m_metadataParser.ReadContent(reader);
            var trackName = name ?? metadata.Name;

            var trackType = default(TrackTypeTag);
            var trackLength = double.NaN;
            var minimumPoint = metadata.MinimumPoint;
            var maximumPoint = metadata.MaximumPoint;
            var centerPoint = metadata.CenterPoint;
            var trackDirection = s_invalidTrackDirection;
            var trackSources = new List<TrackSource>();
            var segments = new List<ITrackSegment>();

            IReadOnlyList<ITrackMarker>? trackMarkers = null;
            GpxElementParser.ReadUntilElement("trk", reader);
            // The loop runs until the closing gpx element, and element names not handled by the
            // switch are skipped.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "gpx")
                {
                    break;
                }

                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                switch (reader.Name)
                {
                    case "type":
                        trackType = new TrackTypeTag(GetElementOrThrow<string>(reader));
                        break;
                    case "length":
                        trackLength = GetElementOrThrow<double>(reader);
                        break;
                    case "direction":
                        // The integer is cast straight to the enum, so a stored -1 equals the
                        // sentinel and the direction is recomputed below.
                        trackDirection = (TrackDirection)GetElementOrThrow<int>(reader);
                        break;
                    case "markers":
                        trackMarkers = m_gpxTrackMarkersParser.ReadMarkers(reader);
                        break;
                    case "trkseg":
                        // The previous segment's final point lets the point parser carry
                        // cumulative distance across segments. For example, a last point at
                        // Distance 1200 and a new first point 15 away give 1215. For the first
                        // segment it is null.
                        ITrackPoint? lastTrackPoint = segments.LastOrDefault()?.Points.Last();
                        var segment = m_gpxTrackSegmentParser.ReadSegment(reader, lastTrackPoint);
                        segments.Add(segment);
                        break;
                    case "source":
                        if (m_gpxTrackSourcesParser.TryReadSource(reader, out var trackSource))
                        {
                            trackSources.Add(trackSource);
                        }
                        break;
                }
            }

            IReadOnlyList<ITrackSegment> trackSegments = segments;

            if (trackSegments.Count == 0)
            {
                throw new GpxParsingException("A track should have at least one track segment.");
            }

            // A type is kept only if it carries the expected prefix; otherwise it is inferred from
            // how far apart the track's ends lie.
            if (!IsValidTrackTypeTag(trackType))
            {
                trackType = GetTrackType(trackSegments);
            }

            // The adjuster receives the whole list plus the resolved track type, and its result
            // replaces the list, so marker generation and direction below see the adjusted
            // segments.
            if (trackSegments.Any(segment => segment.TrackSegmentTypeTag == default))
            {
                trackSegments = m_legacyGpxTrackAdjuster.Value.Adjust(trackSegments, trackType);
            }

            if (trackMarkers is null)
            {
                // Markers read from the file take precedence. Generation runs only when none were
                // read, and its failure aborts the parse.
                var (wasMarkersGenerated, generatedTrackMarkers) = m_trackMarkerGenerator.Value.TryGenerate(trackSegments, trackType);
                trackMarkers = generatedTrackMarkers;
                if (!wasMarkersGenerated)
                {
                    throw new GpxParsingException("Could not generate track markers");
                }
            }

            if (trackDirection == s_invalidTrackDirection)
            {
                // Autocross tracks are fixed to clockwise without calculation. Other types get a
                // direction computed from every point of every segment, flattened in order.
                trackDirection = trackType == TrackTypeTags.Autocross ? TrackDirection.Clockwise : m_trackDirectionCalculator.Value.Calculate(trackSegments.SelectMany(s => s.Points).Select(p => p.GpsPoint));
            }

            // If any bounding point still equals the all-zero default, or no length was read, all
            // four values are recomputed together. The calculator's adjusted segments also replace
            // the current list, so file values for the other three are discarded in that case.
            if (minimumPoint.Equals(s_defaultPoint) || maximumPoint.Equals(s_defaultPoint) || centerPoint.Equals(s_defaultPoint) || double.IsNaN(trackLength))
            {
                var result = m_trackDistanceCalculator.Value.CalculateDistanceMinMaxAndCenterPoints(trackSegments);
                trackLength = result.length;
                minimumPoint = result.minimumPoint;
                maximumPoint = result.maximumPoint;
                centerPoint = result.centerPoint;
                trackSegments = result.adjustedSegments;
            }

            var definition = m_trackDefinitionFactory.Invoke(trackType, trackDirection, trackLength, minimumPoint, maximumPoint, centerPoint, trackMarkers, trackSegments);

            // Both factories receive the same definition, sources and TrackFlags.All; only the
            // presence of the id and the argument order differ.
            if (!trackId.HasValue)
            {
                return m_trackFactory.Value.Invoke(trackName, definition, userId, trackSources, TrackFlags.All);
            }

            return m_trackWithIdFactory.Value.Invoke(trackId.Value, definition, userId, trackSources, TrackFlags.All, trackName);
        }

        /// <summary>
        /// A default tag fails before Value is read. Any other tag must start with the prefix,
        /// compared case-sensitively.
        /// </summary>
        internal static bool IsValidTrackTypeTag(TrackTypeTag trackTypeTag) => trackTypeTag != default && trackTypeTag.Value.StartsWith(s_trackTypeTagPrefix, StringComparison.Ordinal);

        /// <summary>
        /// Compares the first point of the first segment with the last point of the last segment.
        /// Ends more than 25 apart, in the distance calculator's units, give Autocross; otherwise
        /// the result is Circuit. For example, ends 30 apart give Autocross, while 10 apart or
        /// exactly 25 give Circuit.
        /// </summary>
        private TrackTypeTag GetTrackType(IReadOnlyList<ITrackSegment> segments)
        {
            var type = TrackTypeTags.Circuit;

            if (m_distanceCalculator.Value.CalculateDistance(segments[0].Points[0].GpsPoint, segments.Last().Points.Last().GpsPoint) > s_minimumAutocrossDistance)
            {
                type = TrackTypeTags.Autocross;
            }

            return type;
        }

        /// <summary>
        /// A metadata point equal to this value is treated as not provided, which triggers
        /// recalculation.
        /// </summary>
        private static readonly IGpsPoint s_defaultPoint = new GpsPoint(0, 0, 0);
        private const double s_minimumAutocrossDistance = 25.0;
        /// <summary>
        /// Sentinel marking the direction as not read from the file.
        /// </summary>
        private const TrackDirection s_invalidTrackDirection = (TrackDirection)(-1);
        private readonly TrackDefinitionFactory m_trackDefinitionFactory;
        private readonly Lazy<TrackFactory> m_trackFactory;
        private readonly Lazy<TrackWithIdFactory> m_trackWithIdFactory;
        private readonly IGpxTrackMarkersParser m_gpxTrackMarkersParser;
        private readonly IGpxTrackSegmentParser m_gpxTrackSegmentParser;
        private readonly IGpxMetadataParser m_metadataParser;
        private readonly Lazy<IDistanceCalculator> m_distanceCalculator;
        private readonly Lazy<ILegacyGpxTrackAdjuster> m_legacyGpxTrackAdjuster;
        private readonly Lazy<ITrackMarkerGenerator> m_trackMarkerGenerator;
        private readonly Lazy<ITrackDirectionCalculator> m_trackDirectionCalculator;
        private readonly Lazy<ITrackDistanceCalculator> m_trackDistanceCalculator;
        private readonly IGpxTrackSourceParser m_gpxTrackSourcesParser;
        private const string s_trackTypeTagPrefix = "com.qualefen.track.type.";
    }
}
