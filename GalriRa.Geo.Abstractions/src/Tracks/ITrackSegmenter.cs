/*
 * Contract for cutting the points between a start and end index into Segment results, with
 * asynchronous and synchronous overloads. Both overloads take the same minimum index spans for
 * straights and for corners.
 */
using GalriRa.Geo.Tracks.TrackSegmenting;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Geo.Tracks
{
    public interface ITrackSegmenter
    {
        ValueTask<IEnumerable<Segment>> SegmentAsync(
            long start,
            long end,
            IAsyncEnumerable<Point> points,
            long minimumStraightIndexSpan,
            long minimumCornerIndexSpan,
            CancellationToken cancellationToken = default);
        IEnumerable<Segment> Segment(
            long start,
            long end,
            IEnumerable<Point> points,
            long minimumStraightIndexSpan,
            long minimumCornerIndexSpan);
    }
}
