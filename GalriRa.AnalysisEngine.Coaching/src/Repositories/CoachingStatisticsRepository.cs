/*
 * Serves coaching statistics for a channel and time range through a shared weak-reference cache,
 * and passes trajectory requests straight to a provider. The provider is built lazily from the
 * injected factory and outing data provider the first time any method needs it, and all three
 * methods then share it. Statistics are cached per channel tag and time range; trajectories are
 * not cached here.
 */
using GalriRa.AnalysisEngine.Coaching.Providers;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Coaching.Repositories;

/// <summary>
/// Repository for coaching statistics.
/// </summary>
public class CoachingStatisticsRepository : ICoachingStatisticsRepository
{
    /// <summary>
    /// Created at most once, even when several threads use it first at the same time; if the
    /// factory throws, Lazy keeps that exception and rethrows it on every later access.
    /// </summary>
    private readonly System.Lazy<ICoachingStatisticProvider> m_coachingStatisticProvider;
    private readonly IConcurrentWeakReferenceCache<CoachingStatisticsKey, MinMaxCoachingStatistics> m_cache;

    /// <summary>
    /// Initializes a new instance of the <see cref="CoachingStatisticsRepository"/> class.
    /// </summary>
    public CoachingStatisticsRepository(
        IOutingDataProvider outingDataProvider,
        CoachingStatisticProviderFactory coachingStatisticProviderFactory,
        IConcurrentWeakReferenceCache<CoachingStatisticsKey, MinMaxCoachingStatistics> cache)
    {
        outingDataProvider.ThrowIfNull();
        coachingStatisticProviderFactory.ThrowIfNull();
        // The outing data provider is not kept in a field; only the lazy factory below captures
        // it.
        m_cache = cache.ThrowIfNull();

        m_coachingStatisticProvider = new System.Lazy<ICoachingStatisticProvider>(
            () => coachingStatisticProviderFactory(outingDataProvider),
            LazyThreadSafetyMode.ExecutionAndPublication);
    }

    /// <inheritdoc/>
    public ValueTask<MinMaxCoachingStatistics> GetStatisticsAsync(string channelTag, ITimeRange timeRange, System.Threading.CancellationToken cancellationToken = default)
    {
        // Arguments are checked on every call, before the cache is consulted.
        channelTag.ThrowIfNullOrWhiteSpace();
        timeRange.ThrowIfNull();

        // Calculate and add to cache
        CoachingStatisticsKey key = new (channelTag, timeRange);
        // On a cache miss the provider runs with the token of the call that caused the miss;
        // whether two keys match depends on how ITimeRange implements equality, since the record
        // struct compares its members.
        return m_cache.GetOrAddAsync(
            key,
            () => m_coachingStatisticProvider.Value.GetStatisticsAsync(channelTag, timeRange, cancellationToken),
            false);
    }

    /// <inheritdoc/>
    public IAsyncEnumerable<IGpsPoint> GetTrajectoryAsync(
        ITimeRange timeRange,
        System.Threading.CancellationToken cancellationToken = default)
    {
        timeRange.ThrowIfNull();

        return m_coachingStatisticProvider.Value.GetTrajectoryAsync(timeRange, cancellationToken);
    }

    /// <inheritdoc/>
    public IEnumerable<IGpsPoint> GetTrackTrajectory() => m_coachingStatisticProvider.Value.GetTrackTrajectory();
}
