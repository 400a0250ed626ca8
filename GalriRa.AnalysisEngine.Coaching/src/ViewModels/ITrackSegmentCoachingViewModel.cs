/*
 * Contract for one track segment's coaching view: acceleration, braking and speed statistics,
 * trajectories and the segment's consistency result, with an asynchronous start and a synchronous
 * refresh that both take a unit scheme tag.
 */
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels
{
    public interface ITrackSegmentCoachingViewModel
    {
        ICoachingStatisticsViewModel AccelerationStatistics { get; }

        ICoachingStatisticsViewModel BrakingStatistics { get; }

        ICoachingStatisticsViewModel SpeedStatistics { get; }

        ICoachingTrajectoriesViewModel TrajectoriesViewModel { get; }

        TrackSegmentConsistencyResult TrackSegmentConsistencyResult { get; }

        bool IsBusy { get; }

        /// <summary>
        /// The cancellation token is optional and defaults to none, so callers may omit it.
        /// </summary>
        Task InitializeAsync(UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken = default);

        void Update(UnitSchemeTag unitSchemeTag);
    }
}
