/*
 * Same shape as the statistic provider contract, except that statistics come back as a ValueTask,
 * which lets an implementation return an already stored result without allocating a Task.
 */
#region Usings
using GalriRa.AnalysisEngine.Coaching.Providers;
using GalriRa.Geo.Geodetics;
using Qualefen.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.Repositories;

public interface ICoachingStatisticsRepository
{
    ValueTask<MinMaxCoachingStatistics> GetStatisticsAsync(string channelTag, ITimeRange timeRange, CancellationToken cancellationToken = default);

    IAsyncEnumerable<IGpsPoint> GetTrajectoryAsync(ITimeRange timeRange, CancellationToken cancellationToken = default);
    IEnumerable<IGpsPoint> GetTrackTrajectory();
}
