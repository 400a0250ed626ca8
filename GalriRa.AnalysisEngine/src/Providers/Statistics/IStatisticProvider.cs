/*
 * A statistic source that reports a unit. PrefetchStatistic takes a range and returns nothing.
 * GetStatisticAsync returns the measurement for a range and optionally takes a task to prefetch
 * until.
 */
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface IStatisticProvider : IUnitProvider
{
    void PrefetchStatistic(ITimeRange range);

    ValueTask<IMeasurement> GetStatisticAsync(
        ITimeRange range,
        Task prefetchUntil = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The generic overload returns the measurement as a given reference type.
    /// </summary>
    public ValueTask<TMeasurement> GetStatisticAsync<TMeasurement>(
        ITimeRange range,
        Task prefetchUntil = null,
        CancellationToken cancellationToken = default)
        where TMeasurement : class, IMeasurement;
}
