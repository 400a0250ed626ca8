/*
 * Loads lap consistency results from the outing coaching context when the view model initializes
 * and again on every context change, and publishes them together with a failure flag and reason.
 * Update runs synchronously under its own semaphore. It marks the view model busy, clears the
 * previous failure, loads the results, and records any CoachingException as a failure. The results
 * are published after the semaphore has been released.
 */
using System;
using System.Collections.Generic;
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
    public class LapConsistencyViewModel : CoachingViewModelBase, ILapConsistencyViewModel
    {
        /// <summary>
        /// A semaphore separate from the base class's, created from the same factory. It keeps
        /// Update calls from overlapping.
        /// </summary>
        private readonly ISemaphoreSlim m_semaphore;

        private IReadOnlyList<LapConsistencyResult> m_lapConsistencyResults;
        private bool m_hasFailed;
        private ConsistencyCalculationFailureReason? m_consistencyCalculationFailureReason;

        public LapConsistencyViewModel(
            [ValidatedNotNull] Lazy<ICoachingSession> coachingSession,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
            [ValidatedNotNull] Lazy<ILogger> logger,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
            : base(coachingSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory)
        {
            m_semaphore = semaphoreFactory.Invoke();
        }

        public IReadOnlyList<LapConsistencyResult> LapConsistencyResults
        {
            get => m_lapConsistencyResults;
            private set => SetProperty(ref m_lapConsistencyResults, value);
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

        protected override async ValueTask OnInitializeAsync(
            IOutingCoachingContext? outingCoachingContext,
            UnitSchemeTag unitSchemeTag,
            CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(outingCoachingContext, unitSchemeTag, cancellationToken).ConfigureAwait(false);

            // Update blocks the calling thread; the load is synchronous even inside this async
            // hook.
            Update(outingCoachingContext, cancellationToken);
        }

        protected override async ValueTask OnContextChangedAsync(
            IOutingCoachingContext? oldContext,
            IOutingCoachingContext? newContext,
            CancellationToken cancellationToken)
        {
            await base.OnContextChangedAsync(oldContext, newContext, cancellationToken).ConfigureAwait(false);

            // Only the new context is used. A null new context ends with LapConsistencyResults set
            // to null.
            Update(newContext, cancellationToken);
        }

        private void Update(IOutingCoachingContext? outingCoachingContext, CancellationToken cancellationToken)
        {
            // Stays null when the context is null or loading throws a CoachingException, and that
            // null is what gets published.
            IReadOnlyList<LapConsistencyResult>? lapConsistencyResults = null;

            using (m_semaphore.Enter(cancellationToken))
            {
                try
                {
                    IsBusy = true;
                    // Resetting at the start of each run stops an earlier failure from sticking
                    // after a later load succeeds.
                    HasFailed = false;
                    FailureReason = default;

                    if (outingCoachingContext is not null)
                    {
                        lapConsistencyResults = outingCoachingContext.LoadLapConsistency(cancellationToken);
                    }
                }
                catch (CoachingException exception)
                {
                    // A ConsistencyCalculationException supplies its own Reason, and any other
                    // CoachingException maps to Unknown. Exceptions of other types are not caught,
                    // but the finally block still clears IsBusy.
                    FailureReason = (exception as ConsistencyCalculationException)?.Reason ?? ConsistencyCalculationFailureReason.Unknown;
                    HasFailed = true;

                    Logger.LogException(exception);
                }
                finally
                {
                    IsBusy = false;
                }
            }

            // Assigned outside the semaphore, so the property change is raised after the lock has
            // been released.
            LapConsistencyResults = lapConsistencyResults;
        }
    }
}
