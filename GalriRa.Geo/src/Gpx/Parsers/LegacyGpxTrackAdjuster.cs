using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Geo.Tracks.TrackSegmenting;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.TimeRegions;
using SegmenterPoint = GalriRa.Geo.Tracks.TrackSegmenting.Point;

namespace GalriRa.Geo.Gpx.Parsers
{
    /// <summary>
    /// A GpxTrackAdjuster that will adjust the track old logic.
    /// </summary>
    /// <seealso cref="GalriRa.Geo.Gpx.Parsers.ILegacyGpxTrackAdjuster" />
    public class LegacyGpxTrackAdjuster : ILegacyGpxTrackAdjuster
    {
        /// <summary>
        /// The assumed points per second.
        /// </summary>
        private const double s_pointsPerSecond = 10d;

        /// <summary>
        /// The minimum number of points for a straight section.
        /// </summary>
        private const long s_minimumStraightIndexSpan = 10L;

        /// <summary>
        /// The minimum number of points for a corner section.
        /// </summary>
        private const long s_minimumCornerIndexSpan = 8L;

        private readonly ITrackSegmenter m_trackSegmenter;
        private readonly ITrackSegmentDefaultNameService m_trackSegmentDefaultNameService;
        private readonly TrackSegmentFactory m_trackSegmentFactory;
        private readonly OriginPointFactory m_originPointFactory;
        private readonly IGpsToCartesianPointConverter m_gpsToCartesianPointConverter;
        private readonly Lazy<ITrackTailAligner> m_trackTailAligner;

        /// <summary>
        /// The time region type to track segment type tags.
        /// </summary>
        private static readonly IReadOnlyDictionary<TimeRegionType, TrackSegmentTypeTag> s_typeTags = new Dictionary<TimeRegionType, TrackSegmentTypeTag>()
        {
            { TimeRegionType.Straight, TrackSegmentTypeTags.Straight },
            { TimeRegionType.CornerLeft, TrackSegmentTypeTags.CornerLeft },
            { TimeRegionType.CornerRight, TrackSegmentTypeTags.CornerRight }
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyGpxTrackAdjuster" /> class.
        /// </summary>
        /// <param name="trackSegmenter">The track segmenter.</param>
        /// <param name="trackSegmentDefaultNameService">The track segment default name service.</param>
        /// <param name="trackSegmentFactory">The track segment factory.</param>
        /// <param name="originPointFactory">The origin point factory.</param>
        /// <param name="gpsToCartesianPointConverter">The GPS to cartesian point converter.</param>
        /// <param name="trackTailAligner">The track tail aligner.</param>
        public LegacyGpxTrackAdjuster(
            ITrackSegmenter trackSegmenter,
            ITrackSegmentDefaultNameService trackSegmentDefaultNameService,
            TrackSegmentFactory trackSegmentFactory,
            OriginPointFactory originPointFactory,
            IGpsToCartesianPointConverter gpsToCartesianPointConverter,
            Lazy<ITrackTailAligner> trackTailAligner)
        {
            m_trackSegmenter = trackSegmenter.ThrowIfNull(nameof(trackSegmenter));
            m_trackSegmentDefaultNameService = trackSegmentDefaultNameService.ThrowIfNull(nameof(trackSegmentDefaultNameService));
            m_trackSegmentFactory = trackSegmentFactory.ThrowIfNull(nameof(trackSegmentFactory));
            m_originPointFactory = originPointFactory.ThrowIfNull(nameof(originPointFactory));
            m_gpsToCartesianPointConverter = gpsToCartesianPointConverter.ThrowIfNull(nameof(gpsToCartesianPointConverter));
            m_trackTailAligner = trackTailAligner.ThrowIfNull(nameof(trackTailAligner));
        }

        /// <summary>
        /// Adjusts the specified track segments.
        /// </summary>
        /// <param name="trackSegments">The track segments.</param>
        /// <param name="trackTypeTag">The track type tag.</param>
        /// <returns>The adjusted track.</returns>
        /// <exception cref="System.ArgumentNullException">trackSegments</exception>
        public IReadOnlyList<ITrackSegment> Adjust(IEnumerable<ITrackSegment> trackSegments, TrackTypeTag trackTypeTag)
        {
            trackSegments.ThrowIfNull(nameof(trackSegments));

            // Desegmenting first merges all input segments into one point list, so the segmenter
            // sees the whole track and the old segment boundaries have no effect on the new ones.
            IReadOnlyList<ITrackSegment> adjustedTrackSegments = ResegmentTrack(DesegmentTrack(trackSegments).ToList()).ToList();
            
            // Only circuit tracks have their tail aligned with the head; other track types are
            // returned as resegmented.
            if (trackTypeTag == TrackTypeTags.Circuit)
            {
                // The aligner is resolved lazily, so it is only built when a circuit track is
                // adjusted.
                adjustedTrackSegments = m_trackTailAligner.Value.AlignTrackTailWithHead(adjustedTrackSegments);
            }

            return adjustedTrackSegments;
        }

        /// <summary>
        /// Collapses the track segments removing duplicate points.
        /// </summary>
        /// <param name="segments">The segments.</param>
        /// <returns>A collection of the combined trackpoints.</returns>
        private static IEnumerable<ITrackPoint> DesegmentTrack(IEnumerable<ITrackSegment> segments)
        {
            // Starts from a default GpsPoint, so a first point equal to that default is also
            // dropped as a duplicate.
            IGpsPoint previousPoint = default(GpsPoint);
            foreach (var segment in segments)
            {
                foreach (var point in segment.Points)
                {
                    // Only consecutive duplicates are removed, such as the shared point where one
                    // segment ends and the next begins; a repeated point further along the track
                    // is kept.
                    if (!point.GpsPoint.Equals(previousPoint))
                    {
                        yield return point;
                    }
                    previousPoint = point.GpsPoint;
                }
            }
        }

        /// <summary>
        /// Resegments the track into different track segments based on the track segmenter.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>A collection of the new track segments.</returns>
        private IEnumerable<ITrackSegment> ResegmentTrack(List<ITrackPoint> points)
        {
            // The minimum spans are point counts; at the assumed 10 points per second a straight
            // needs at least 1 second of samples and a corner 0.8 seconds.
            var segments = m_trackSegmenter.Segment(0, points.Count, GetTrackSegmenterPoints(points), s_minimumStraightIndexSpan, s_minimumCornerIndexSpan).AsReadOnlyList();
            // One name is created per segment type, so names[index] lines up with segments[index].
            var names = m_trackSegmentDefaultNameService.CreateNames(segments.Select(segment => segment.Type).AsReadOnlyList()).AsReadOnlyList();

            for (var index = 0; index < segments.Count; index++)
            {
                var segment = segments[index];
                var start = (int) segment.Start;
                // Each range runs through the start of the next segment plus one, so adjacent
                // segments share their boundary point; the last segment runs to the end of the
                // list.
                var nextIndex = index + 1 == segments.Count ? points.Count : (int) segments[index + 1].Start + 1;
                // With starts 0, 12 and 30 over 50 points, the ranges are 0..12, 12..30 and
                // 30..49, each holding nextIndex - start points.
                yield return m_trackSegmentFactory(names[index], s_typeTags[segment.Type], points.GetRange(start, nextIndex - start));
            }
        }

        /// <summary>
        /// Creates the track segmenter points from an enumeration of track points.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>The track segmenter points.</returns>
        private IEnumerable<SegmenterPoint> GetTrackSegmenterPoints(List<ITrackPoint> points)
        {
            // All points are projected onto a flat plane about the first point, so the list must
            // not be empty.
            var originPoint = m_originPointFactory(points[0].GpsPoint);
            ITrackPoint previousPoint = null;
            ICartesianPoint2D previousFlatpoint = null;
            var index = 0;
            foreach (var nextPoint in points)
            {
                var nextFlatpoint = m_gpsToCartesianPointConverter.Convert2D(nextPoint.GpsPoint, originPoint);
                // Each segmenter point is built from a pair of consecutive points, so n track
                // points give n - 1 segmenter points indexed from 0.
                if (previousPoint != null)
                {
                    // When both headings have the same cosine the denominator is zero and the
                    // measure becomes infinite or NaN; on a straight this tends toward a very
                    // large value.
                    // Relative X grows east, so the measure is taken west-ward to come out positive
                    // on a right turn, which the segmenter reads as a right corner.
                    var curvatureRadiusMeasure = (previousFlatpoint.X - nextFlatpoint.X) / (Math.Cos(nextPoint.Heading) - Math.Cos(previousPoint.Heading));
                    // The distance is taken from the earlier point of the pair.
                    yield return new SegmenterPoint(index, curvatureRadiusMeasure, previousPoint.Distance);
                    index++;
                }

                previousPoint = nextPoint;
                previousFlatpoint = nextFlatpoint;
            }
        }
    }
}
