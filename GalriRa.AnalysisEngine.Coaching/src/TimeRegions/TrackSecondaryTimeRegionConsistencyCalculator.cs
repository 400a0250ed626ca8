/*
 * Compares each lap of an outing against a reference lap, one track segment at a time, and returns
 * the per-segment time differences sorted by an injected comparer. The first overload checks the
 * reference outing, takes its first fastest lap and loads that lap's secondary regions, then hands
 * them to the second overload, which does the matching. A segment is matched by track segment
 * index and must be a straight or corner of the same type in both laps. Every failure, including
 * the case where nothing matches, is thrown as a ConsistencyCalculationException with a failure
 * reason, so the second overload never returns an empty list.
 */
#region Usings
using GalriRa.AnalysisEngine.Coaching.Exceptions;
using GalriRa.AnalysisEngine.Coaching.Extensions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.TimeRegions;
using GalriRa.Geo.Tracks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.TimeRegions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.TimeRegions;

public class TrackSecondaryTimeRegionConsistencyCalculator : ITrackSecondaryTimeRegionConsistencyCalculator
{
    #region Instance Values
    /// <summary>
    /// Used only for the final sort. With the delta comparer the order is ascending by delta, and
    /// since delta is best-lap duration minus lap duration, the segments where the lap lost the
    /// most time come first.
    /// </summary>
    private readonly IComparer<TrackSegmentConsistencyResult> m_comparer;
    #endregion

    #region Object Creation
    public TrackSecondaryTimeRegionConsistencyCalculator(IComparer<TrackSegmentConsistencyResult> comparer)
    {
        // The comparer is checked once here, because it is used only at the end of a full
        // calculation.
        m_comparer = comparer.ThrowIfNull();
    }
    #endregion

    #region ITrackSecondaryTimeRegionConsistencyCalculator Implementation
    /// <summary>
    /// Checks that both providers share a track, that the reference outing applied its track and
    /// has primary regions, and that a fastest lap exists, then delegates to the matching overload.
    /// </summary>
    public async Task<IReadOnlyList<TrackSegmentConsistencyResult>> CalculateAsync(IOutingDataProvider bestLapOutingDataProvider, IOutingDataProvider outingDataProvider, CancellationToken cancellationToken = default)
    {
        // Verify inputs
        bestLapOutingDataProvider.ThrowIfNull();
        outingDataProvider.ThrowIfNull();

        // The track comparison runs before any region data is read, so outings on different tracks
        // are reported as TrackMismatch.
        if(!bestLapOutingDataProvider.HasSameTrackAs(outingDataProvider))
            throw new ConsistencyCalculationException("The HasSameTrackAs method failed when comparing " + nameof(bestLapOutingDataProvider) + " and " + nameof(outingDataProvider) + ".",
                ConsistencyCalculationFailureReason.TrackMismatch);

        if(bestLapOutingDataProvider.HasFailedToApplyTrackDefinition)
            throw new ConsistencyCalculationException($"{nameof(bestLapOutingDataProvider)} has failed to apply it's track.",
                ConsistencyCalculationFailureReason.FailedToApplyTrack);

        // Value is read once into a local so that the null check and the later use see the same
        // object.
        var bestLapOutingPrimaryTimeRegions = bestLapOutingDataProvider.PrimaryTimeRegions.Value;
        if(bestLapOutingPrimaryTimeRegions is null)
            throw new ConsistencyCalculationException($"{nameof(bestLapOutingDataProvider)}'s PrimaryTimeRegions are null.",
                ConsistencyCalculationFailureReason.NoPrimaryTimeRegions);

        // A collection of laps is returned. Only the success flag is tested, and when the
        // collection holds several laps only the first is used as the reference.
        var (success, fastestLaps) = bestLapOutingPrimaryTimeRegions.TryGetFastestLaps();

        if(!success)
            throw new ConsistencyCalculationException($"{nameof(bestLapOutingDataProvider)} has failed to return a fastest lap.",
                ConsistencyCalculationFailureReason.NoFastestLap);

        ITimeRegion fastestLap = fastestLaps.First();

        // The reference lap's secondary regions are awaited first and then passed, together with
        // outingDataProvider, to the matching overload.
        return await CalculateAsync(await bestLapOutingDataProvider.GetSecondaryTimeRegionsAsync(fastestLap, cancellationToken).ConfigureAwait(false), outingDataProvider, cancellationToken).ConfigureAwait(false);
    }
    /// <summary>
    /// Matches every lap of outingDataProvider against the given reference regions. Calling this
    /// overload directly skips the HasSameTrackAs check done by the other overload.
    /// </summary>
    public async Task<IReadOnlyList<TrackSegmentConsistencyResult>> CalculateAsync(ITimeRegionCollection fastestSecondaryTimeRegions, IOutingDataProvider outingDataProvider, CancellationToken cancellationToken = default)
    {
        // Verify inputs
        fastestSecondaryTimeRegions.ThrowIfNull();
        outingDataProvider.ThrowIfNull();

        if(outingDataProvider.HasFailedToApplyTrackDefinition)
            throw new ConsistencyCalculationException($"{nameof(outingDataProvider)} has failed to apply it's track.",
                ConsistencyCalculationFailureReason.FailedToApplyTrack);

        // The track is read once so that the null check and the segment access use the same
        // instance.
        var outingTrack = outingDataProvider.Track.Value;
        if(outingTrack is null)
            throw new ConsistencyCalculationException($"{nameof(outingDataProvider)}'s Track is null.",
                ConsistencyCalculationFailureReason.NoTrack);
        var trackSegments = outingTrack.Segments;
        // A null Segments list and an empty one are treated alike through the ?? 0 fallback. After
        // this check trackSegments is non-null for the loop bound.
        if((trackSegments?.Count ?? 0) == 0)
            throw new ConsistencyCalculationException($"{nameof(outingDataProvider)}'s Track's Segments are empty.",
                ConsistencyCalculationFailureReason.NoTrackSegments);

        var outingPrimaryTimeRegions = outingDataProvider.PrimaryTimeRegions.Value;
        if(outingPrimaryTimeRegions is null)
            throw new ConsistencyCalculationException($"{nameof(outingDataProvider)}'s PrimaryTimeRegions are null.",
                ConsistencyCalculationFailureReason.NoPrimaryTimeRegions);

        // Only Lap regions are compared. An outing whose primary regions contain no laps fails
        // here with NoPrimaryTimeRegions, just as it would with no regions at all.
        var outingPrimaryTimeRegionsArray = outingPrimaryTimeRegions.Where(r => r.Type == TimeRegionType.Lap).ToArray();
        if(outingPrimaryTimeRegionsArray.Length == 0)
            throw new ConsistencyCalculationException($"{nameof(outingDataProvider)}'s PrimaryTimeRegions are either empty or do not contain any Laps.",
                ConsistencyCalculationFailureReason.NoPrimaryTimeRegions);

        // Keyed by TrackSegmentIndex so that each segment can be looked up directly. Non-track
        // regions are dropped by OfType, and ToDictionary throws an ArgumentException if two
        // regions share an index.
        Dictionary<int, ITrackTimeRegion> fastestSecondaryTimeRegionsTrackSegmentIndexMap = fastestSecondaryTimeRegions.OfType<ITrackTimeRegion>().ToDictionary(t => t.TrackSegmentIndex, t => t);
        if(fastestSecondaryTimeRegionsTrackSegmentIndexMap.Count == 0)
            throw new ConsistencyCalculationException($"{nameof(fastestSecondaryTimeRegions)} are either empty or do not contain any {nameof(ITrackTimeRegion)}s.",
                ConsistencyCalculationFailureReason.NoSecondaryTimeRegions);

        List<TrackSegmentConsistencyResult> results = new();

        // These flags only decide the failure reason when no result is produced. Each starts true
        // and is cleared by the first lap or segment that disproves it.
        bool allSecondaryTimeRegionsEmpty = true;
        bool noStraightsOrCorners = true;
        foreach(ITimeRegion timeRegion in outingPrimaryTimeRegionsArray)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var outingSecondaryTimeRegions = await outingDataProvider.GetSecondaryTimeRegionsAsync(timeRegion, cancellationToken).ConfigureAwait(false);
            // Built again for each lap, and follows the same duplicate-index rule as the reference
            // map.
            Dictionary<int, ITrackTimeRegion> outingSecondaryTimeRegionsTrackSegmentIndexMap = outingSecondaryTimeRegions.OfType<ITrackTimeRegion>().ToDictionary(t => t.TrackSegmentIndex, t => t);

            if(outingSecondaryTimeRegionsTrackSegmentIndexMap.Count > 0)
                allSecondaryTimeRegionsEmpty = false;

            // The loop runs over the track's segment indices, not over the region maps, so a
            // region whose index is at or beyond trackSegments.Count is never compared.
            for(int i = 0; i < trackSegments.Count; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // A segment counts only when the reference lap has a straight or corner region at
                // this index. Any other region type is skipped and leaves noStraightsOrCorners
                // unchanged.
                if(fastestSecondaryTimeRegionsTrackSegmentIndexMap.TryGetValue(i, out ITrackTimeRegion? bestLapSegmentTimeRegion)
                    && bestLapSegmentTimeRegion.Type.IsStraightOrCorner())
                {
                    noStraightsOrCorners = false;

                    // The lap needs a region at the same index with the same type. If it has none,
                    // this segment is left out for this lap without any error.
                    if(outingSecondaryTimeRegionsTrackSegmentIndexMap.TryGetValue(i, out ITrackTimeRegion? outingSegmentTimeRegion)
                        && bestLapSegmentTimeRegion.Type == outingSegmentTimeRegion.Type)
                    {
                        // If the reference segment took 11.8 s and the lap took 12.3 s, the delta
                        // is -0.5 s, so a negative delta means the lap was slower.
                        TimeSpan delta = bestLapSegmentTimeRegion.Duration - outingSegmentTimeRegion.Duration;
                        // Adds one result per matched lap and segment, so a 10-lap outing on a
                        // 12-segment track yields at most 120 results.
                        results.Add(new(delta, outingSegmentTimeRegion, bestLapSegmentTimeRegion, timeRegion, trackSegments[i], i));
                    }
                }
            }

        }

        // Reasons are chosen in order: no track regions in any lap, then no straight or corner in
        // the reference, and otherwise TrackMismatch for regions that exist but never line up.
        if(results.Count == 0)
        {
            // Failed to match outing with best lap for some reason ?
            if(allSecondaryTimeRegionsEmpty)
                throw new ConsistencyCalculationException($"{nameof(outingDataProvider)}'s SecondaryTimeRegions are either empty or do not contain any {nameof(ITrackTimeRegion)}s.",
                    ConsistencyCalculationFailureReason.NoSecondaryTimeRegions);
            else if(noStraightsOrCorners)
                throw new ConsistencyCalculationException($"None of the {nameof(fastestSecondaryTimeRegions)}'s {nameof(ITrackTimeRegion)}s are Straight or Corner segments.",
                    ConsistencyCalculationFailureReason.NoStraightOrCornerSegmentsInSecondaryTimeRegions);
            throw new ConsistencyCalculationException($"{nameof(fastestSecondaryTimeRegions)} does not contain any {nameof(ITrackTimeRegion)}s which match with {nameof(outingDataProvider)}'s secondary time regions.",
                ConsistencyCalculationFailureReason.TrackMismatch);
        }

        // Sorted in place. List.Sort is not stable, so results that compare as equal may come out
        // in any order.
        results.Sort(m_comparer);

        return results;
    }
    #endregion
}
