/*
 * Loads the track segment consistency results for the outing coaching context on initialization
 * and on each context change. It passes them through the overridable FilterResults and keeps at
 * most a configured number, three by default. Each update runs under a semaphore: it marks the
 * view model busy, clears the previous failure, and records any CoachingException as a failure
 * with a reason. The trimmed list, or null, is published after the semaphore has been released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.Exceptions;
using GalriRa.AnalysisEngine.Coaching.Sessions;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels
{
    public class TrackSegmentConsistencyViewModel : CoachingViewModelBase, ITrackSegmentConsistencyViewModel
    {
        private readonly ISemaphoreSlim m_semaphore;
        /// <summary>
        /// Upper bound on published results. With the default of 3, five filtered results are cut
        /// down to the first three, in the order FilterResults returns them.
        /// </summary>
        private readonly int m_numberOfTrackSegmentConsistencyRecords;

        private IReadOnlyList<TrackSegmentConsistencyResult> m_trackSegmentConsistencyResults;
        private bool m_hasFailed;
        private ConsistencyCalculationFailureReason? m_consistencyCalculationFailureReason;

        public TrackSegmentConsistencyViewModel(
            [ValidatedNotNull] Lazy<ICoachingSession> coachingSession,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
            [ValidatedNotNull] Lazy<ILogger> logger,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory,
            int numberOfTrackSegmentConsistencyRecords = 3)
            : base(coachingSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory)
        {
            m_numberOfTrackSegmentConsistencyRecords = numberOfTrackSegmentConsistencyRecords;
            m_semaphore = semaphoreFactory.Invoke();
        }

        public IReadOnlyList<TrackSegmentConsistencyResult> TrackSegmentConsistencyResults
        {
            get => m_trackSegmentConsistencyResults;
            private set => SetProperty(ref m_trackSegmentConsistencyResults, value);
        }

        public bool HasFailed
        {
            get => m_hasFailed;
            private set => SetProperty(ref m_hasFailed, value);
        }

        public ConsistencyCalculationFailureReason? FailureReason
        {
            get => m_consistencyCalculationFailureReason;
            private set => SetProperty(ref m_consistencyCalculationFailureReason, value);
        }

        protected override async ValueTask OnInitializeAsync(IOutingCoachingContext? outingCoachingContext, UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(outingCoachingContext, unitSchemeTag, cancellationToken).ConfigureAwait(false);

            // UpdateAsync waits for the semaphore, so an update triggered by a context change
            // queues behind an update already running.
            await UpdateAsync(outingCoachingContext, cancellationToken).ConfigureAwait(false);
        }

        protected override async ValueTask OnContextChangedAsync(IOutingCoachingContext? oldContext, IOutingCoachingContext? newContext, CancellationToken cancellationToken)
        {
            await base.OnContextChangedAsync(oldContext, newContext, cancellationToken).ConfigureAwait(false);

            await UpdateAsync(newContext, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs before truncation, so removing entries here lets later results fill the limit. The
        /// default returns the list unchanged.
        /// </summary>
        protected virtual IReadOnlyList<TrackSegmentConsistencyResult> FilterResults(IReadOnlyList<TrackSegmentConsistencyResult> results)
        {
            return results;
        }

        private async Task UpdateAsync(IOutingCoachingContext? outingCoachingContext, CancellationToken cancellationToken)
        {
            IReadOnlyList<TrackSegmentConsistencyResult>? trackSegmentConsistencyRecords = null;

            // The body of the using statement is the try/finally, so IsBusy is cleared before the
            // semaphore is released.
            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            try
            {
                IsBusy = true;
                HasFailed = false;
                FailureReason = default;

                // With a null context nothing is loaded, no failure is set, and the published
                // result is null.
                if (outingCoachingContext is not null)
                {
                    try
                    {
                        trackSegmentConsistencyRecords = await outingCoachingContext.LoadTrackSegmentConsistencyResultsAsync(cancellationToken).ConfigureAwait(false);
                        trackSegmentConsistencyRecords = FilterResults(trackSegmentConsistencyRecords);

                        // A new list is built only when truncating; a list already within the
                        // limit is published as returned.
                        if (trackSegmentConsistencyRecords.Count > m_numberOfTrackSegmentConsistencyRecords)
                        {
                            trackSegmentConsistencyRecords = trackSegmentConsistencyRecords.Take(m_numberOfTrackSegmentConsistencyRecords).ToList();
                        }
                    }
                    catch (CoachingException exception)
                    {
                        // A ConsistencyCalculationException keeps its Reason and any other
                        // CoachingException becomes Unknown. The records stay null only if the
                        // load threw; if FilterResults throws, the unfiltered list is still
                        // published.
                        FailureReason = (exception as ConsistencyCalculationException)?.Reason ?? ConsistencyCalculationFailureReason.Unknown;
                        HasFailed = true;

                        Logger.LogException(exception);
                    }
                }
            }
            finally
            {
                IsBusy = false;
            }
            
            // Assigned after the semaphore has been released, so listeners reacting to the change
            // do not run while it is held.
            TrackSegmentConsistencyResults = trackSegmentConsistencyRecords;
        }
    }
}
