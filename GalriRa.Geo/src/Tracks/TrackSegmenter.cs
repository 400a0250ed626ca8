/*
 * Splits a track of sampled points into straight and corner segments. Points whose distance does
 * not move forward are removed first. A streaming pass then classifies each point's curvature,
 * grows runs of one corner type, and merges or splits them across short straights. Corners that
 * are too short in index span or distance are dropped, and the uncovered stretches between start
 * and end become straights. Each output segment carries only a type and a start, so it ends where
 * the next one begins.
 */
using GalriRa.Geo.Tracks.TrackSegmenting;
using Qualefen.TimeRegions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Geo.Tracks
{
    public class TrackSegmenter : ITrackSegmenter
    {
        /// <summary>
        /// Compared against the absolute curvature in GetSegmentType; any larger magnitude is
        /// classed as straight.
        /// </summary>
        private const double s_cornerThreshold = 200.0;
        /// <summary>
        /// Corners whose distance change from first to last point is below this are discarded, but
        /// only when both distances are known.
        /// </summary>
        private const double s_minimumCornerLength = 5.0;

        [ExcludeFromCodeCoverage] // LINQ exclusion only redundantly tests the TrackSegmenting class
        public IEnumerable<Segment> Segment(long start, long end,
            IEnumerable<Point> points, long minimumStraightIndexSpan, long minimumCornerIndexSpan)
        {
            var result = SegmentAsync(start, end, points.ToAsyncEnumerable(),
                minimumStraightIndexSpan, minimumCornerIndexSpan);
            // A ValueTask's Result suits a completed one; an unfinished or faulted one is turned
            // into a Task and waited on, which blocks the caller, and a fault surfaces as an
            // AggregateException.
            if (!result.IsCompletedSuccessfully)
            {
                return result.AsTask().Result;
            }
            return result.Result;
        }

        public async ValueTask<IEnumerable<Segment>> SegmentAsync(long start, long end,
            IAsyncEnumerable<Point> points, long minimumStraightIndexSpan, long minimumCornerIndexSpan,
            CancellationToken cancellationToken = default)
        {
            // Filtering comes first so repeated or backward distances never reach corner
            // detection.
            points = FilterStationaryPointsAsync(points, cancellationToken);

            // Corner runs are collected into a list before gap filling; the returned sequence
            // itself is lazy and is built as it is enumerated.
            var segments = await FindCornersAsync(points, minimumStraightIndexSpan, cancellationToken)
                .Where(r => !IsShortCorner(r, minimumCornerIndexSpan))
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);

            return FillGapsWithStraights(segments, start, end);
        }

        private static IEnumerable<Segment> FillGapsWithStraights(
            IEnumerable<RawSegment> segments, long start, long end)
        {
            // point is the first index not yet covered. Example: start 0, end 50 and one corner
            // 10..20 give Straight at 0, the corner at 10 and Straight at 21.
            long point = start;
            foreach (var segment in segments)
            {
                if (segment.Start > point)
                {
                    yield return new Segment
                    {
                        Type = TimeRegionType.Straight,
                        Start = point
                    };
                }

                yield return new Segment
                {
                    Type = segment.Type,
                    Start = segment.Start,
                };
                // Last is inclusive, so coverage resumes one past it.
                point = segment.Last + 1;
            }

            // No trailing straight is added when the last corner already reaches end - 1 or
            // beyond.
            if (point < end)
            {
                yield return new Segment
                {
                    Type = TimeRegionType.Straight,
                    Start = point
                };
            }
        }

        private static TimeRegionType GetSegmentType(double cornerRadius)
        {
            // Magnitudes above 200 count as straight; the sign picks the side, and exactly 0
            // yields CornerRight.
            if (Math.Abs(cornerRadius) > s_cornerThreshold)
            {
                return TimeRegionType.Straight;
            }
            else if (cornerRadius >= 0)
            {
                return TimeRegionType.CornerRight;
            }
            else // cornerRadius < 0
            {
                return TimeRegionType.CornerLeft;
            }
        }

        private static bool IsShortCorner(RawSegment region, long minimumIndexSpan)
        {
            // IndexSpan is Last - Start, so a one-point corner has span 0 and is dropped by any
            // minimum of 1 or more.
            return region.IndexSpan < minimumIndexSpan ||
                (region.Length.HasValue && region.Length.Value < s_minimumCornerLength);
        }

        [ExcludeFromCodeCoverage]
        private static async IAsyncEnumerable<RawSegment> FindCornersAsync(
            IAsyncEnumerable<Point> points, long minimumStraightIndexSpan,
            [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            // currentSegment holds a closed corner run whose following straight is still being
            // measured; gap is the run being extended. After each point, at most one of them is
            // set.
            RawSegment? currentSegment = null;
            RawSegment? gap = null;

            await foreach (var (time, curvature, distance) in points.WithCancellation(cancellationToken).ConfigureAwait(false))
            {
                // Points without curvature are skipped entirely; they neither extend nor break a
                // run.
                if (!curvature.HasValue) continue;

                var priorType = GetSegmentType(curvature.Value);
                if (gap is not null && gap.Type == priorType)
                {
                    gap.Last = time;
                    gap.LastDistance = distance;
                    continue;
                }
                else if (gap is not null)
                {
                    // A type change closes the open run, which waits here until the next corner
                    // point shows how long the straight after it was.
                    currentSegment = gap;
                    gap = null;
                }

                if (priorType == TimeRegionType.Straight)
                {
                    // Straight points only let time advance; the straight's length is measured
                    // later from currentSegment.Last.
                    continue;
                }

                bool isShortStraight = false;
                if (currentSegment is null)
                {
                    // Reached only before the first corner point, since every later path leaves
                    // one of the two runs set.
                    gap = new RawSegment
                    {
                        Start = time,
                        StartDistance = distance
                    };
                }
                else
                {
                    // Example: with minimumStraightIndexSpan 5, a corner ending at 10 and a corner
                    // point at 13 give 3 < 5, so the straight between them is short.
                    isShortStraight = time - currentSegment.Last < minimumStraightIndexSpan;
                }

                if (isShortStraight)
                {
                    // If the corners on both sides of a short straight turn the same way, the
                    // earlier run is reopened and extended over the straight.
                    if (currentSegment!.Type == priorType)
                    {
                        gap = currentSegment;
                        currentSegment = null;
                    }
                    else
                    {
                        // If the corners turn opposite ways, the earlier run is emitted and the
                        // new corner starts right after it, taking in the short straight.
                        yield return currentSegment!;
                        gap = new RawSegment
                        {
                            StartDistance = distance,
                            Start = currentSegment!.Last + 1
                        };
                        currentSegment = null;
                    }
                }
                else if (currentSegment is not null)
                {
                    // After a long straight, the earlier run is emitted and the new corner starts
                    // at this point; FillGapsWithStraights later fills the space between them with
                    // a straight.
                    yield return currentSegment;
                    gap = new RawSegment
                    {
                        StartDistance = distance,
                        Start = time
                    };
                    currentSegment = null;
                }

                // Every path that reaches here leaves gap set, and it takes this point's type and
                // position.
                gap!.Type = priorType;
                gap.Last = time;
                gap.LastDistance = distance;
            }

            // Emits whichever run is still pending.
            if (currentSegment is not null)
            {
                yield return currentSegment;
            }
            else if (gap is not null)
            {
                yield return new RawSegment
                {
                    Type = gap.Type,
                    Start = gap.Start,
                    StartDistance = gap.StartDistance,
                    Last = gap.Last,
                    LastDistance = gap.LastDistance,
                };
            }
        }

        private static async IAsyncEnumerable<Point> FilterStationaryPointsAsync(
            IAsyncEnumerable<Point> values,
            [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            double? lastDistance = null;
            await foreach (Point point in values.WithCancellation(cancellationToken).ConfigureAwait(false))
            {
                // Keeps the first point, any point without a distance, and points strictly beyond
                // the last kept distance. Example: distances 0, 5, 5, 4, 7 keep 0, 5 and 7. A kept
                // point without a distance resets lastDistance, so the next point always passes.
                if (!lastDistance.HasValue ||
                    !point.Distance.HasValue ||
                    point.Distance > lastDistance)
                {
                    yield return point;
                    lastDistance = point.Distance;
                }
            }
        }

        /// <summary>
        /// A corner run with inclusive Start and Last indexes and optional distances at both ends.
        /// </summary>
        private class RawSegment
        {
            public long Start { get; set; }
            public long Last { get; set; }
            public TimeRegionType Type { get; set; }
            /// <summary>
            /// Null unless both end distances are known, in which case IsShortCorner skips the
            /// length test.
            /// </summary>
            public double? Length
            {
                get
                {
                    var last = LastDistance;
                    var start = StartDistance;
                    if (last.HasValue && start.HasValue)
                    {
                        return last.Value - start.Value;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            public double? StartDistance { get; set; }
            public double? LastDistance { get; set; }
            public long IndexSpan => Last - Start;
        }
    }
}
