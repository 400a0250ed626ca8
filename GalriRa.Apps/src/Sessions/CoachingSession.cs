/*
 * Extends the engine's coaching session with a single unit scheme setting updater bound to the
 * inherited UnitSchemeTag value. Initialize runs that updater behind an interlocked guard. If
 * TryEnter fails, the call does nothing. A cancellation releases the guard before the exception is
 * rethrown, so a later call can try again.
 */
using System;
using System.Threading;
using GalriRa.AnalysisEngine;
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.Providers;
using GalriRa.AnalysisEngine.Coaching.Sessions;
using GalriRa.Apps.Analysis;
using GalriRa.DataAccess;
using GalriRa.DataAccess.LocalStorage;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.Apps.Sessions
{
    public class CoachingSession : GalriRa.AnalysisEngine.Coaching.Sessions.CoachingSession, ICoachingSession
    {
        private readonly IAnalysisSettingUpdater m_unitSchemeUpdater;
        /// <summary>
        /// Guard that Initialize enters before touching the updater.
        /// </summary>
        private readonly IInterlocked m_interlocked;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public CoachingSession(UnitSchemeAnalysisSettingUpdaterFactory unitSchemeAnalysisSettingUpdaterFactory,
            IInterlocked interlocked,
            IOutingDataProviderAsyncFactory outingDataProviderAsyncFactory,
            OutingCoachingContextFactory outingCoachingContextFactory, 
            Lazy<ILocalOutingRepository> localOutingRepository,
            INotifiableValueFactory notifiableValueFactory, ISemaphoreSlim semaphore) : base(
            outingDataProviderAsyncFactory, outingCoachingContextFactory, localOutingRepository,
            notifiableValueFactory, semaphore)
        {
            unitSchemeAnalysisSettingUpdaterFactory.ThrowIfNull(nameof(unitSchemeAnalysisSettingUpdaterFactory));

            m_interlocked = interlocked.ThrowIfNull(nameof(interlocked));

            // The base constructor has run by now, so the inherited UnitSchemeTag is available to
            // bind.
            m_unitSchemeUpdater = unitSchemeAnalysisSettingUpdaterFactory(UnitSchemeTag);
        }

        public void Initialize(CancellationToken cancellationToken = default)
        {
            if (!m_interlocked.TryEnter())
                return;

            try
            {
                // Runs synchronously, unlike the analysis session's InitializeAsync, because this
                // session has no asynchronous updater.
                m_unitSchemeUpdater.Initialize(cancellationToken);
            }
            catch (OperationCanceledException)
            {
                m_interlocked.Release();
                throw;
            }
        }
    }
}
