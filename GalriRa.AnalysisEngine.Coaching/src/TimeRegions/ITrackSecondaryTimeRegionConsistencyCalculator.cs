/*
 * Segment-level consistency calculation. One overload takes the best-lap outing provider and the
 * other an already loaded set of reference secondary regions, and both compare the laps of the
 * given outing provider against that reference.
 */
#region Usings
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.TimeRegions;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.TimeRegions;

public interface ITrackSecondaryTimeRegionConsistencyCalculator
{
    Task<IReadOnlyList<TrackSegmentConsistencyResult>> CalculateAsync(IOutingDataProvider bestLapOutingDataProvider, IOutingDataProvider outingDataProvider, CancellationToken cancellationToken = default);
    Task<IReadOnlyList<TrackSegmentConsistencyResult>> CalculateAsync(ITimeRegionCollection fastestSecondaryTimeRegions, IOutingDataProvider outingDataProvider, CancellationToken cancellationToken = default);
}
