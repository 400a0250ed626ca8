/*
 * Compares one outing with a best-lap outing, working from two outing data providers. Lap
 * consistency and track segment consistency are calculated on first request and cached in fields.
 * One shared semaphore makes those loads and the statistics reads run one at a time, so a caller
 * that arrives during a calculation waits for its result and reuses it. Statistics and
 * trajectories come from two repositories that a factory builds lazily, one per provider. Both
 * read the outing and best-lap regions named by a TrackSegmentConsistencyResult, so callers first
 * load segment results and then pass one back in.
 */
namespace GalriRa.AnalysisEngine.Coaching.Contexts
{
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using Qualefen.Threading;
	using Geo.Geodetics;
	using GalriRa.AnalysisEngine.Providers.Outing;
	using Repositories;
	using Qualefen.Extensions;
	using TimeRegions;

	public class OutingCoachingContext: IOutingCoachingContext
	{
		private readonly IOutingDataProvider m_outingDataProvider;
		private readonly IOutingDataProvider m_bestLapOutingDataProvider;
		private readonly Lazy<ILapConsistencyCalculator> m_lapConsistencyCalculator;
		private readonly Lazy<ITrackSecondaryTimeRegionConsistencyCalculator> m_trackSecondaryTimeRegionConsistencyCalculator;
		private readonly Lazy<ICoachingStatisticsRepository> m_bestLapOutingCoachingStatisticsRepository;
		private readonly Lazy<ICoachingStatisticsRepository> m_outingCoachingStatisticsRepository;
		/// <summary>
		/// Entered by each load method around its whole body, covering both cache fields and the
		/// paired repository reads.
		/// </summary>
		private readonly ISemaphoreSlim m_semaphore;
		/// <summary>
		/// Stays null until a lap consistency calculation succeeds; if the calculator throws,
		/// nothing is stored and the next call calculates again.
		/// </summary>
		private IReadOnlyList<LapConsistencyResult>? m_lapConsistencyRecords;
		private IReadOnlyList<TrackSegmentConsistencyResult>? m_trackSegmentConsistencyRecords;

		public OutingCoachingContext(
			IOutingDataProvider outingDataProvider,
			IOutingDataProvider bestLapOutingDataProvider,
			Lazy<ILapConsistencyCalculator> lapConsistencyCalculator,
			Lazy<ITrackSecondaryTimeRegionConsistencyCalculator> trackSecondaryTimeRegionConsistencyCalculator,
			CoachingStatisticsRepositoryFactory coachingStatisticsRepositoryFactory,
			ISemaphoreSlim semaphore)
		{
			m_outingDataProvider = outingDataProvider.ThrowIfNull();
			m_bestLapOutingDataProvider = bestLapOutingDataProvider.ThrowIfNull();
			m_lapConsistencyCalculator = lapConsistencyCalculator.ThrowIfNull();
			m_trackSecondaryTimeRegionConsistencyCalculator = trackSecondaryTimeRegionConsistencyCalculator;
			m_semaphore = semaphore.ThrowIfNull();
			// The factory runs only on first Value access, once per provider, so a context whose
			// statistics and trajectories are never requested creates no repositories.
			m_outingCoachingStatisticsRepository = new Lazy<ICoachingStatisticsRepository>(() => coachingStatisticsRepositoryFactory.Invoke(outingDataProvider));
			m_bestLapOutingCoachingStatisticsRepository = new Lazy<ICoachingStatisticsRepository>(() => coachingStatisticsRepositoryFactory.Invoke(bestLapOutingDataProvider));
		}

		public IReadOnlyList<LapConsistencyResult> LoadLapConsistency(CancellationToken cancellationToken = default)
		{
			using (m_semaphore.Enter(cancellationToken))
			{
				// The field is read inside the lock, so a caller that waited behind a running
				// calculation sees the stored result instead of recomputing.
				var lapConsistencyRecords = m_lapConsistencyRecords;

				if (lapConsistencyRecords == null)
				{
					// Only the outing's primary time regions are used; the best-lap provider plays
					// no part in lap consistency.
					lapConsistencyRecords = m_lapConsistencyCalculator.Value.Calculate(m_outingDataProvider.PrimaryTimeRegions.Value, cancellationToken);
					m_lapConsistencyRecords = lapConsistencyRecords;
				}

				return lapConsistencyRecords;
			}
		}

		public async Task<IReadOnlyList<TrackSegmentConsistencyResult>> LoadTrackSegmentConsistencyResultsAsync(CancellationToken cancellationToken = default)
		{
			using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
			{
				// The ??= operator calls the calculator only while the field is null, passing the
				// best-lap provider first and the outing provider second; an exception leaves the
				// field null.
				var trackSegmentConsistencyRecords = m_trackSegmentConsistencyRecords ??= await m_trackSecondaryTimeRegionConsistencyCalculator.Value.CalculateAsync(
					m_bestLapOutingDataProvider,
					m_outingDataProvider,
					cancellationToken)
					.ConfigureAwait(false);

				return m_trackSegmentConsistencyRecords;
			}
		}

		public async Task<IReadOnlyDictionary<string, OutingsCoachingStatistics>> LoadStatisticsAsync(
			IReadOnlyList<string> channelTags,
			TrackSegmentConsistencyResult trackSegmentConsistencyRecord,
			CancellationToken cancellationToken = default)
		{
			channelTags.ThrowIfNull();

			// The dictionary is sized to the tag count; a tag listed twice is fetched twice and
			// the later pair overwrites the earlier entry.
			var statistics = new Dictionary<string, OutingsCoachingStatistics>(channelTags.Count);

			using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
			{
				foreach (var channelTag in channelTags)
				{
					// Checking per tag lets a long tag list stop between channels as well as
					// inside the repository calls.
					cancellationToken.ThrowIfCancellationRequested();

					// Each repository reads the region from the same record that belongs to its
					// own provider, so the two statistics describe the same segment on both
					// outings.
					var outingCoachingStatistics = await m_outingCoachingStatisticsRepository.Value.GetStatisticsAsync(
						channelTag,
						trackSegmentConsistencyRecord.OutingSecondaryTimeRegion,
						cancellationToken)
						.ConfigureAwait(false);
					var bestLapOutingStatistics = await m_bestLapOutingCoachingStatisticsRepository.Value.GetStatisticsAsync(
						channelTag,
						trackSegmentConsistencyRecord.BestLapOutingSecondaryTimeRegion,
						cancellationToken)
						.ConfigureAwait(false);

					statistics[channelTag] = new OutingsCoachingStatistics(channelTag, outingCoachingStatistics, bestLapOutingStatistics);
				}
			}

			return statistics;
		}

		public Trajectories GetTrajectories(TrackSegmentConsistencyResult trackSegmentConsistencyRecord, CancellationToken cancellationToken = default)
		{
			var outingTrajectoryAsync =
				m_outingCoachingStatisticsRepository.Value.GetTrajectoryAsync(trackSegmentConsistencyRecord.OutingSecondaryTimeRegion, cancellationToken);
			var bestLapTrajectoryAsync =
				m_bestLapOutingCoachingStatisticsRepository.Value.GetTrajectoryAsync(trackSegmentConsistencyRecord.BestLapOutingSecondaryTimeRegion, cancellationToken);
			// The track outline comes only from the outing repository, while the two segment
			// trajectories are handed back as async sequences for the caller to enumerate.
			var trackTrajectory = m_outingCoachingStatisticsRepository.Value.GetTrackTrajectory();
			return new Trajectories(
				trackTrajectory,
				outingTrajectoryAsync,
				bestLapTrajectoryAsync);
		}
	}

	/// <summary>
	/// Pairs the outing and best-lap min/max statistics for one channel tag.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public record OutingsCoachingStatistics(
		string ChannelTag,
		Providers.MinMaxCoachingStatistics OutingStatistics,
		Providers.MinMaxCoachingStatistics BestLapOutingStatistics);

	[ExcludeFromCodeCoverage]
	public record Trajectories(
		IEnumerable<IGpsPoint> TrackTrajectory,
		IAsyncEnumerable<IGpsPoint> OutingTrackSegmentTrajectory,
		IAsyncEnumerable<IGpsPoint> BestLapOutingTrackSegmentTrajectory);
}
