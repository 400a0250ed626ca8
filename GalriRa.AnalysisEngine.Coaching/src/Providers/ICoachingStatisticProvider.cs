/*
 * Per-outing source of coaching data: the min/max statistics of a channel over a time range, the
 * GPS trajectory over a range streamed asynchronously, and the whole track trajectory returned
 * synchronously.
 */
#region Usings
using GalriRa.Geo.Geodetics;
using Qualefen.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.Providers;

public interface ICoachingStatisticProvider
{
    Task<MinMaxCoachingStatistics> GetStatisticsAsync(string channelTag, ITimeRange timeRange, CancellationToken cancellationToken = default);

    IAsyncEnumerable<IGpsPoint> GetTrajectoryAsync(ITimeRange timeRange, CancellationToken cancellationToken = default);
    IEnumerable<IGpsPoint> GetTrackTrajectory();
}
