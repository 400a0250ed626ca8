/*
 * Holds the coaching details for one track segment result: a trajectories view model plus
 * statistics view models for the brake position, speed and throttle position channels.
 * InitializeAsync builds them under a semaphore, at most once as gated by the IInterlocked. It
 * creates and initializes the trajectories view model, loads statistics for all three channels in
 * a single call, wraps each channel's statistics with its metadata from the lazily resolved
 * channel store, and only then sets the four properties. Update later applies a new unit scheme to
 * whichever statistics view models exist, under the same semaphore.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;
using GalriRa.AnalysisEngine.Data;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Presentation;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels
{
    public class TrackSegmentCoachingViewModel : NotificationObject, ITrackSegmentCoachingViewModel
    {
        /// <summary>
        /// The channels requested in one statistics load. CreateStatisticsViewModel looks up the
        /// same tag strings as keys in the returned dictionary.
        /// </summary>
        private static readonly string[] s_channelTags = new[]
        {
            ChannelTags.BrakePosition.Value,
            ChannelTags.Speed.Value,
            ChannelTags.ThrottlePosition.Value
        };

        private readonly ISemaphoreSlim m_semaphore;

        private readonly CoachingTrajectoriesViewModelFactory m_coachingTrajectoriesViewModelFactory;
        private readonly IOutingCoachingContext m_outingCoachingContext;
        private readonly IInterlocked m_interlocked;
        private readonly CoachingStatisticsViewModelFactory m_coachingStatisticsViewModelFactory;
        private readonly Lazy<IChannelStore> m_channelStore;

        private ICoachingTrajectoriesViewModel? m_coachingTrajectoriesViewModel;
        private ICoachingStatisticsViewModel? m_brakingStatistics;
        private ICoachingStatisticsViewModel? m_speedStatistics;
        private ICoachingStatisticsViewModel? m_accelerationStatistics;
        private bool m_isBusy;

        public TrackSegmentCoachingViewModel(
            TrackSegmentConsistencyResult trackSegmentConsistencyResult,
            [ValidatedNotNull] IOutingCoachingContext outingCoachingContext,
            [ValidatedNotNull] Lazy<IChannelStore> channelStore,
            [ValidatedNotNull] CoachingTrajectoriesViewModelFactory coachingTrajectoriesViewModelFactory,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] CoachingStatisticsViewModelFactory coachingStatisticsViewModelFactory,
            [ValidatedNotNull] IInterlocked interlocked)
            : base(dispatcher)
        {
            // Only the semaphore it creates is kept, so the factory itself is checked here but not
            // stored.
            ThrowHelper.ThrowIfNull(semaphoreFactory, nameof(semaphoreFactory));

            m_coachingTrajectoriesViewModelFactory = ThrowHelper.ThrowIfNull(coachingTrajectoriesViewModelFactory, nameof(coachingTrajectoriesViewModelFactory));
            m_outingCoachingContext = ThrowHelper.ThrowIfNull(outingCoachingContext, nameof(outingCoachingContext));
            m_channelStore = ThrowHelper.ThrowIfNull(channelStore, nameof(channelStore));
            m_coachingStatisticsViewModelFactory = ThrowHelper.ThrowIfNull(coachingStatisticsViewModelFactory, nameof(coachingStatisticsViewModelFactory));
            m_interlocked = ThrowHelper.ThrowIfNull(interlocked, nameof(interlocked));

            m_semaphore = semaphoreFactory.Invoke();

            // Fixed for the lifetime of the instance; both the trajectories factory and the
            // statistics load receive it.
            TrackSegmentConsistencyResult = trackSegmentConsistencyResult;
        }

        public ICoachingTrajectoriesViewModel? TrajectoriesViewModel
        {
            get => m_coachingTrajectoriesViewModel;
            private set => SetProperty(ref m_coachingTrajectoriesViewModel, value);
        }

        public ICoachingStatisticsViewModel? BrakingStatistics
        {
            get => m_brakingStatistics;
            private set => SetProperty(ref m_brakingStatistics, value);
        }

        public ICoachingStatisticsViewModel? SpeedStatistics
        {
            get => m_speedStatistics;
            private set => SetProperty(ref m_speedStatistics, value);
        }

        public ICoachingStatisticsViewModel? AccelerationStatistics
        {
            get => m_accelerationStatistics;
            private set => SetProperty(ref m_accelerationStatistics, value);
        }

        public TrackSegmentConsistencyResult TrackSegmentConsistencyResult { get; }

        public bool IsBusy
        {
            get => m_isBusy;
            protected set => SetProperty(ref m_isBusy, value);
        }

        public async Task InitializeAsync(UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken = default)
        {
            // When TryEnter fails the method returns without doing anything, so once an
            // initialization has entered, later calls are no-ops. The gate is released only on
            // cancellation, which leaves a cancelled run open to a retry. Any other exception
            // leaves it entered.
            if (m_interlocked.TryEnter())
            {
                try
                {
                    using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
                    {
                        try
                        {
                            IsBusy = true;

                            // Results are held in locals and assigned to the properties only after
                            // every load succeeds. A failure partway through therefore leaves all
                            // four properties unchanged.
                            var trajectoriesViewModel = m_coachingTrajectoriesViewModelFactory.Invoke(TrackSegmentConsistencyResult, m_outingCoachingContext);

                            await trajectoriesViewModel.InitializeAsync(cancellationToken).ConfigureAwait(false);

                            var statistics = await m_outingCoachingContext.LoadStatisticsAsync(s_channelTags, TrackSegmentConsistencyResult, cancellationToken).ConfigureAwait(false);

                            // Any of these can be null when the channel is missing from the
                            // statistics or its metadata cannot be found. The acceleration view
                            // model is built from the ThrottlePosition channel.
                            var brakingStatistics = CreateStatisticsViewModel(ChannelTags.BrakePosition.Value, statistics, unitSchemeTag);
                            var speedStatistics = CreateStatisticsViewModel(ChannelTags.Speed.Value, statistics, unitSchemeTag);
                            var accelerationStatistics = CreateStatisticsViewModel(ChannelTags.ThrottlePosition.Value, statistics, unitSchemeTag);

                            TrajectoriesViewModel = trajectoriesViewModel;
                            BrakingStatistics = brakingStatistics;
                            SpeedStatistics = speedStatistics;
                            AccelerationStatistics = accelerationStatistics;
                        }
                        finally
                        {
                            // Cleared on both success and failure, before the semaphore is
                            // released.
                            IsBusy = false;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Released before rethrowing so the caller still sees the cancellation.
                    m_interlocked.Release();

                    throw;
                }
            }
        }

        public void Update(UnitSchemeTag unitSchemeTag)
        {
            // Enter blocks while an InitializeAsync call holds the semaphore. Before
            // initialization has finished the statistics properties are null, and this call has no
            // effect.
            using (m_semaphore.Enter())
            {
                BrakingStatistics?.Update(unitSchemeTag);
                SpeedStatistics?.Update(unitSchemeTag);
                AccelerationStatistics?.Update(unitSchemeTag);
            }
        }

        /// <summary>
        /// Returns null unless the tag is present in the statistics and the channel store returns
        /// metadata for it. For example, if no speed statistics come back, SpeedStatistics stays
        /// null.
        /// </summary>
        private ICoachingStatisticsViewModel? CreateStatisticsViewModel(
            string channelTag,
            IReadOnlyDictionary<string, OutingsCoachingStatistics> statistics,
            UnitSchemeTag unitSchemeTag)
        {
            ICoachingStatisticsViewModel? result = null;

            if (statistics.TryGetValue(channelTag, out var coachingStatistics))
            {
                var (success, channelMetadata) = m_channelStore.Value.TryGetChannelMetadata(channelTag);

                if (success)
                {
                    // The null-forgiving operator relies on success meaning the metadata was
                    // found.
                    result = m_coachingStatisticsViewModelFactory.Invoke(coachingStatistics, channelMetadata!, unitSchemeTag);
                }
            }

            return result;
        }
    }
}
