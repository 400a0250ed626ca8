/*
 * Extends the engine's analysis session with four setting updaters, each bound to one piece of
 * session state: the unit scheme, the domain mode, the channel data domain configuration and,
 * through the session itself, the time region calculation mode. The constructor checks its extra
 * dependencies for null, passes the rest to the base session and builds the updaters from the base
 * class's values. InitializeAsync starts the updaters. An interlocked guard decides whether a call
 * does that work, and only a cancellation hands the guard back.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine;
using GalriRa.AnalysisEngine.Presenter.Contexts.Repositories;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.Apps.Analysis;
using GalriRa.AnalysisEngine.Aliasing.Repositories;
using GalriRa.AnalysisEngine.Aliasing;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using GalriRa.AnalysisEngine.Presenter.Tracks;
using GalriRa.AnalysisEngine.Sessions;

namespace GalriRa.Apps.Sessions
{
    public class AnalysisSession : AnalysisEngine.Presenter.AnalysisSession, IAnalysisSession
    {
        private readonly IAnalysisSettingUpdater m_unitSchemeUpdater;
        private readonly IAnalysisSettingUpdater m_domainModeUpdater;
        private readonly IAnalysisSettingUpdater m_channelDataDomaineUpdater;
        private readonly IAnalysisTimeRegionCalculationModeSettingUpdater m_timeRegionCalculationModeUpdater;
        /// <summary>
        /// Guard that InitializeAsync enters to decide whether a call runs the updaters; it is
        /// released again only when initialization is cancelled.
        /// </summary>
        private readonly IInterlocked m_interlocked;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public AnalysisSession(UnitSchemeAnalysisSettingUpdaterFactory unitSchemeAnalysisSettingUpdaterFactory,
            DomainModeAnalysisSettingUpdaterFactory domainModeAnalysisSettingUpdaterFactory,
            DistanceDomainChannelAnalysisSettingUpdaterFactory distanceDomainChannelAnalysisSettingUpdaterFactory,
            AnalysisTimeRegionCalculationModeSettingUpdaterFactory analysisTimeRegionCalculationModeSettingUpdaterFactory,
            IInterlocked interlocked, IAnalysisEngineSession analysisEngineSession,
            Lazy<IChannelComparisonContextRepository> channelComparisonContextRepository,
            Lazy<ISubRangeStatisticComparisonContextRepository> subRangeStatisticComparisonContextRepository,
            OutingDataContextFactory outingDataContextFactory, OutingDataSpanContextFactory outingDataSpanContextFactory,
            Lazy<IOutingChannelTagsRepository> outingChannelTagsRepository, Func<ISemaphoreSlim> semaphoreFactory,
            Lazy<IChannelTagAliaser> channelTagAliaser, INotifiableValueFactory notifiableValueFactory,
            Func<IAnalysisTrackErrorStatesSession> analysisTrackErrorStatesSessionFactory, ILogger logger) : base(
            analysisEngineSession, channelComparisonContextRepository, subRangeStatisticComparisonContextRepository,
            outingDataContextFactory, outingDataSpanContextFactory, outingChannelTagsRepository, semaphoreFactory,
            channelTagAliaser, notifiableValueFactory, analysisTrackErrorStatesSessionFactory, logger)
        {
            unitSchemeAnalysisSettingUpdaterFactory.ThrowIfNull(nameof(unitSchemeAnalysisSettingUpdaterFactory));
            domainModeAnalysisSettingUpdaterFactory.ThrowIfNull(nameof(domainModeAnalysisSettingUpdaterFactory));
            distanceDomainChannelAnalysisSettingUpdaterFactory.ThrowIfNull(nameof(distanceDomainChannelAnalysisSettingUpdaterFactory));
            analysisTimeRegionCalculationModeSettingUpdaterFactory.ThrowIfNull(nameof(analysisTimeRegionCalculationModeSettingUpdaterFactory));
            m_interlocked = interlocked.ThrowIfNull(nameof(interlocked));

            // The base constructor has already run, so the inherited UnitSchemeTag, DomainMode and
            // ChannelDataDomainConfiguration values exist here; each factory binds one updater to
            // one of them.
            m_unitSchemeUpdater = unitSchemeAnalysisSettingUpdaterFactory(UnitSchemeTag);
            m_domainModeUpdater = domainModeAnalysisSettingUpdaterFactory(DomainMode);
            m_channelDataDomaineUpdater = distanceDomainChannelAnalysisSettingUpdaterFactory(ChannelDataDomainConfiguration);
            // The time region updater receives the whole session rather than a single value.
            m_timeRegionCalculationModeUpdater = analysisTimeRegionCalculationModeSettingUpdaterFactory(this);
        }

        public async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            // When TryEnter returns false the call ends at once and no updater is touched.
            if (!m_interlocked.TryEnter())
                return;

            try
            {
                // The three synchronous updaters run in this order before the time region updater
                // is awaited; a cancellation in any of them stops the ones after it.
                m_unitSchemeUpdater.Initialize(cancellationToken);
                m_domainModeUpdater.Initialize(cancellationToken);
                m_channelDataDomaineUpdater.Initialize(cancellationToken);
                await m_timeRegionCalculationModeUpdater.InitializeAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Releasing before rethrowing lets a later call pass TryEnter and retry;
                // exceptions other than cancellation propagate without this release.
                m_interlocked.Release();
                throw;
            }
        }
    }
}
