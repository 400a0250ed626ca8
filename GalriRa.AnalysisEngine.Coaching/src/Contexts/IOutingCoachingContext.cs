/*
 * Declares the contract for one outing's coaching data, read against a best-lap outing, and the
 * factory delegate that builds it. Consistency results from
 * LoadTrackSegmentConsistencyResultsAsync are the inputs that LoadStatisticsAsync and
 * GetTrajectories use to choose the region whose statistics or paths are read.
 */
#region Usings
using GalriRa.AnalysisEngine.Coaching.Extensions;
using GalriRa.AnalysisEngine.Coaching.Providers;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.Contexts;

/// <summary>
/// The outing being coached comes first and the best-lap outing second, which is the reverse of the
/// first CalculateAsync overload of the segment calculator.
/// </summary>
public delegate IOutingCoachingContext OutingCoachingContextFactory(IOutingDataProvider outingDataProvider, IOutingDataProvider bestLapOutingDataProvider);

public interface IOutingCoachingContext
{
    IReadOnlyList<LapConsistencyResult> LoadLapConsistency(CancellationToken cancellationToken = default);
    Task<IReadOnlyDictionary<string, OutingsCoachingStatistics>> LoadStatisticsAsync(IReadOnlyList<string> channelTags, TrackSegmentConsistencyResult trackSegmentConsistencyRecord, CancellationToken cancellationToken = default);
    Task<IReadOnlyList<TrackSegmentConsistencyResult>> LoadTrackSegmentConsistencyResultsAsync(CancellationToken cancellationToken = default);
    Trajectories GetTrajectories(TrackSegmentConsistencyResult trackSegmentConsistencyRecord, CancellationToken cancellationToken = default);
}
