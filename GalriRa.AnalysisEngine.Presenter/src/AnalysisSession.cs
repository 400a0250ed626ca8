/*
 * Holds the current primary and datum spans of an analysis session and keeps them in step with the
 * engine's data provider and with a track error-state session. Every public async method first
 * enters one shared semaphore, so loads, clears, resets and time-region updates run one at a time
 * and their writes to the two span values never interleave. A load goes through
 * LoadPrimarySpanAsync or LoadDatumSpanAsync. Each reuses the current span when it already
 * contains the outing. Otherwise it asks the data provider for a span and wraps it through
 * CreateOutingDataSpanContextAsync. The error-state session is told which tracks were found before
 * a loaded span is published.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.Aliasing.Repositories;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.Contexts.Repositories;
using GalriRa.AnalysisEngine.Presenter.Exceptions;
using GalriRa.AnalysisEngine.Presenter.Tracks;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Exceptions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Sessions;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using Qualefen.Logging;

namespace GalriRa.AnalysisEngine.Presenter
{
    [DebuggerDisplay("{GetHashCode(),h} ● Primary: {PrimarySpan.Value} ● Datum: {DatumSpan.Value}")]
    public class AnalysisSession : IAnalysisSession
    {
        /// <summary>
        /// Engine session whose AnalysisDataProvider owns the loaded spans; the domain,
        /// configuration and time-region mode properties forward straight to that provider.
        /// </summary>
        private readonly IAnalysisEngineSession m_analysisEngineSession;
        /// <summary>
        /// Lazy, so the repository is only created on the first read of
        /// ChannelComparisonContextRepository.
        /// </summary>
        private readonly Lazy<IChannelComparisonContextRepository> m_channelComparisonContextRepository;
        private readonly Lazy<ISubRangeStatisticComparisonContextRepository> m_subRangeStatisticComparisonContextRepository;
        private readonly OutingDataContextFactory m_outingDataContextFactory;
        private readonly OutingDataSpanContextFactory m_outingDataSpanContextFactory;
        private readonly Lazy<IOutingChannelTagsRepository> m_outingChannelTagsRepository;
        private readonly Lazy<IChannelTagAliaser> m_channelTagAliaser;
        private readonly ILogger m_logger;
        /// <summary>
        /// Created once in the constructor from its factory; it records, per outing, whether its
        /// track was found and under which time-region mode.
        /// </summary>
        private readonly IAnalysisTrackErrorStatesSession m_analysisTrackStatesSession;
        /// <summary>
        /// Entered by every public async method; the private helpers below are only called while it
        /// is held and do not enter it themselves.
        /// </summary>
        private readonly ISemaphoreSlim m_semaphore;
        /// <summary>
        /// Starts null and is written only while the semaphore is held; callers only get the
        /// read-only view through DatumSpan.
        /// </summary>
        private readonly INotifiableValue<IOutingDataSpanContext> m_datumSpan;
        private readonly INotifiableValue<IOutingDataSpanContext> m_primarySpan;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public AnalysisSession(
            IAnalysisEngineSession analysisEngineSession,
            Lazy<IChannelComparisonContextRepository> channelComparisonContextRepository,
            Lazy<ISubRangeStatisticComparisonContextRepository> subRangeStatisticComparisonContextRepository,
            OutingDataContextFactory outingDataContextFactory,
            OutingDataSpanContextFactory outingDataSpanContextFactory,
            Lazy<IOutingChannelTagsRepository> outingChannelTagsRepository,
            Func<ISemaphoreSlim> semaphoreFactory,
            Lazy<IChannelTagAliaser> channelTagAliaser,
            INotifiableValueFactory notifiableValueFactory,
            Func<IAnalysisTrackErrorStatesSession> analysisTrackErrorStatesSessionFactory,
            ILogger logger
        )
        {
            m_analysisEngineSession = analysisEngineSession.ThrowIfNull(nameof(analysisEngineSession));
            m_channelComparisonContextRepository = channelComparisonContextRepository.ThrowIfNull(nameof(channelComparisonContextRepository));
            m_subRangeStatisticComparisonContextRepository = subRangeStatisticComparisonContextRepository.ThrowIfNull(nameof(subRangeStatisticComparisonContextRepository));
            m_outingDataContextFactory = outingDataContextFactory.ThrowIfNull(nameof(outingDataContextFactory));
            m_outingDataSpanContextFactory = outingDataSpanContextFactory.ThrowIfNull(nameof(outingDataSpanContextFactory));
            m_outingChannelTagsRepository = outingChannelTagsRepository.ThrowIfNull(nameof(outingChannelTagsRepository));
            m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(channelTagAliaser));
            m_logger = logger.ThrowIfNull(nameof(logger));
            // The factory is invoked here, so this session gets its own error-state session rather
            // than sharing one.
            m_analysisTrackStatesSession = analysisTrackErrorStatesSessionFactory.ThrowIfNull(nameof(analysisTrackErrorStatesSessionFactory)).Invoke();

            // The unit scheme starts as US until a caller sets it through the writable notifiable
            // value.
            UnitSchemeTag = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory)).Create(UnitSchemeTags.US);
            m_datumSpan = notifiableValueFactory.Create<IOutingDataSpanContext>(null);
            m_primarySpan = notifiableValueFactory.Create<IOutingDataSpanContext>(null);

            // Invoked per session, so two sessions never block each other.
            m_semaphore = semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory)).Invoke();
        }

        #region IAnalysisSession Members
        public INotifiableValue<IChannelDataDomainConfiguration> ChannelDataDomainConfiguration => m_analysisEngineSession.AnalysisDataProvider.ChannelDataDomainConfiguration;
        public INotifiableValue<DomainType> DomainMode => m_analysisEngineSession.AnalysisDataProvider.DomainMode;
        public IReadOnlyNotifiableValue<AnalysisTimeRegionCalculationMode> TimeRegionCalculationMode => m_analysisEngineSession.AnalysisDataProvider.TimeRegionCalculationMode;
        public INotifiableValue<UnitSchemeTag> UnitSchemeTag { get; }
        public IReadOnlyNotifiableValue<IAnalysisOutingsTrackErrorStates> OutingsTrackErrorStates => m_analysisTrackStatesSession.OutingsTrackErrorStates;
        public IReadOnlyNotifiableValue<IOutingDataSpanContext> DatumSpan => m_datumSpan;
        public IReadOnlyNotifiableValue<IOutingDataSpanContext> PrimarySpan => m_primarySpan;
        public IChannelComparisonContextRepository ChannelComparisonContextRepository => m_channelComparisonContextRepository.Value;
        public ISubRangeStatisticComparisonContextRepository SubRangeStatisticComparisonContextRepository => m_subRangeStatisticComparisonContextRepository.Value;

        /// <summary>
        /// Loads the datum span for the outing. A missing track is rethrown as
        /// FailedToLoadForAnalysisException with the datum flag set to true, and the previously
        /// published datum span is left in place.
        /// </summary>
        public async Task UpdateDatumSpanAsync(IOuting outing, CancellationToken cancellationToken = default)
        {
            outing.ThrowIfNull(nameof(outing));

            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                IOutingDataSpanContext datumSpan = null;

                try
                {
                    datumSpan = await LoadDatumSpanAsync(outing, cancellationToken)
                        .ConfigureAwait(false);
                }
                catch (TrackNotFoundException exception)
                {
                    throw new FailedToLoadForAnalysisException("Could not update datum span as corresponding track could not be found.", outing, true, exception);
                }
                finally
                {
                    // Runs on success and on every exception, including cancellation. While
                    // datumSpan is still null, the error states record a failure for this outing.
                    m_analysisTrackStatesSession.UpdateDatumStates(
                        outing,
                        datumSpan?.OutingDataProvider,
                        datumSpan == null,
                        TimeRegionCalculationMode.Value
                    );
                }

                // Reached only after a successful load; a reused span is assigned again unchanged.
                m_datumSpan.Value = datumSpan;
            }
        }

        /// <summary>
        /// Clears the published value first, then the provider's datum span, then the datum error
        /// states; a cancellation during the provider call leaves the value already null.
        /// </summary>
        public async Task ClearDatumSpanAsync(CancellationToken cancellationToken = default)
        {
            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                m_datumSpan.Value = null;

                await m_analysisEngineSession.AnalysisDataProvider.ClearDatumSpanAsync(cancellationToken)
                    .ConfigureAwait(false);

                m_analysisTrackStatesSession.ClearDatumStates();
            }
        }

        /// <summary>
        /// Mirrors UpdateDatumSpanAsync for the primary side; the wrapped exception carries false
        /// to mark a primary outing.
        /// </summary>
        public async Task UpdatePrimarySpanAsync(IOuting outing, CancellationToken cancellationToken = default)
        {
            outing.ThrowIfNull(nameof(outing));

            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                IOutingDataSpanContext primarySpan = null;

                try
                {
                    primarySpan = await LoadPrimarySpanAsync(outing, cancellationToken)
                        .ConfigureAwait(false);
                }
                catch (TrackNotFoundException exception)
                {
                    throw new FailedToLoadForAnalysisException("Could not update primary span as corresponding track could not be found.", outing, false, exception);
                }
                finally
                {
                    m_analysisTrackStatesSession.UpdatePrimaryStates(
                        outing,
                        primarySpan?.OutingDataProvider,
                        primarySpan == null,
                        TimeRegionCalculationMode.Value
                    );
                }

                m_primarySpan.Value = primarySpan;
            }
        }

        public async Task ClearPrimarySpanAsync(CancellationToken cancellationToken = default)
        {
            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                m_primarySpan.Value = null;

                // The primary is loaded as the provider's first comparison span, so clearing it
                // clears all comparison spans, not just the primary.
                await m_analysisEngineSession.AnalysisDataProvider.ClearComparisonSpansAsync(cancellationToken)
                    .ConfigureAwait(false);

                m_analysisTrackStatesSession.ClearPrimaryStates();
            }
        }

        /// <summary>
        /// Full reset: provider data, both spans, the cached outing channel tags, the tag aliases
        /// and every error state.
        /// </summary>
        public async Task ResetAsync(CancellationToken cancellationToken = default)
        {
            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                await m_analysisEngineSession.AnalysisDataProvider.ClearAsync(cancellationToken)
                    .ConfigureAwait(false);

                m_datumSpan.Value = null;
                m_primarySpan.Value = null;

                // Reading Value creates these lazy objects if they were never used, only to clear
                // them.
                m_outingChannelTagsRepository.Value.Clear();
                m_channelTagAliaser.Value.Clear();

                m_analysisTrackStatesSession.ClearStates();
            }
        }

        /// <summary>
        /// Locked wrapper; all the work happens in UpdateTimeRegionsInternalAsync.
        /// </summary>
        public async Task UpdateTimeRegionsAsync(AnalysisTimeRegionCalculationMode mode, CancellationToken cancellationToken = default)
        {
            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                await UpdateTimeRegionsInternalAsync(mode, cancellationToken)
                    .ConfigureAwait(false);
            }
        }

        public async Task TryReloadTracksAsync(CancellationToken cancellationToken = default)
        {
            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                // We only reload tracks for certain calculation modes.
                if (TimeRegionCalculationMode.Value == AnalysisTimeRegionCalculationMode.Track)
                {
                    // Recomputes regions with the mode already in force, which makes the provider
                    // try to load the tracks again.
                    await UpdateTimeRegionsInternalAsync(AnalysisTimeRegionCalculationMode.Track, cancellationToken)
                        .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// A null outing means that side is to be cleared. Both sides are attempted even when the
        /// first fails, and only track-not-found failures are collected. Any other exception
        /// propagates before the error states are updated.
        /// </summary>
        public async Task UpdatePrimaryAndDatumSpansAsync(IOuting primaryOuting, IOuting datumOuting, CancellationToken cancellationToken = default)
        {
            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                IOutingDataSpanContext primarySpan = null;
                // A null primary leaves primarySpan null, which is published below before the
                // provider's comparison spans are cleared.
                bool shouldClearComparisonSpans = primaryOuting == null;
                TrackNotFoundException loadPrimaryException = null;

                if (primaryOuting != null)
                {
                    try
                    {
                        // Runs before the datum load, so the provider's first comparison span may
                        // already be replaced when the datum load later fails.
                        primarySpan = await LoadPrimarySpanAsync(primaryOuting, cancellationToken)
                            .ConfigureAwait(false);
                    }
                    catch (TrackNotFoundException exception)
                    {
                        loadPrimaryException = exception;
                    }
                }

                IOutingDataSpanContext datumSpan = null;
                bool shouldClearDatumSpan = datumOuting == null;
                TrackNotFoundException loadDatumException = null;

                if (datumOuting != null)
                {
                    try
                    {
                        datumSpan = await LoadDatumSpanAsync(datumOuting, cancellationToken)
                            .ConfigureAwait(false);
                    }
                    catch (TrackNotFoundException exception)
                    {
                        loadDatumException = exception;
                    }
                }

                // One update covers both sides, and it happens before either failure is thrown, so
                // the states match what the provider now holds.
                m_analysisTrackStatesSession.Update(
                    primaryOuting,
                    datumOuting,
                    primarySpan?.OutingDataProvider,
                    datumSpan?.OutingDataProvider,
                    loadPrimaryException != null,
                    loadDatumException != null,
                    TimeRegionCalculationMode.Value
                );

                // When both tracks are missing, the datum failure is the one thrown. A span that did
                // load is still set, as the provider already holds it.
                if (loadDatumException != null)
                {
                    if (primarySpan != null)
                    {
                        // For example, primary found and datum track missing: the primary span is
                        // published, the datum value keeps its old span, and the datum failure is
                        // thrown.
                        m_primarySpan.Value = primarySpan;
                    }

                    throw new FailedToLoadForAnalysisException("Track not found.", datumOuting, true, loadDatumException);
                }

                if (loadPrimaryException != null)
                {
                    if (datumSpan != null)
                    {
                        m_datumSpan.Value = datumSpan;
                    }

                    // Reached only when the datum side succeeded or was not requested; the datum
                    // span, if any, is published before throwing.
                    throw new FailedToLoadForAnalysisException("Track not found.", primaryOuting, false, loadPrimaryException);
                }

                // Set primary span before clearing comparisons.
                m_primarySpan.Value = primarySpan;

                // True only when primaryOuting was null; a loaded primary never triggers the
                // clear.
                if (shouldClearComparisonSpans)
                {
                    await m_analysisEngineSession.AnalysisDataProvider.ClearComparisonSpansAsync(cancellationToken)
                        .ConfigureAwait(false);
                }

                // Set datum span before clearing datum.
                m_datumSpan.Value = datumSpan;

                if (shouldClearDatumSpan)
                {
                    await m_analysisEngineSession.AnalysisDataProvider.ClearDatumSpanAsync(cancellationToken)
                        .ConfigureAwait(false);
                }
            }
        }
        #endregion
        
        #region Private methods
        /// <summary>
        /// Awaits the provider's span, then builds a data context for the span's provider and
        /// initializes it before the span context is created, so callers never receive an
        /// uninitialized context.
        /// </summary>
        private async Task<IOutingDataSpanContext> CreateOutingDataSpanContextAsync(Task<IOutingDataSpan> outingDataSpanTask, CancellationToken cancellationToken)
        {
            var outingDataSpan = await outingDataSpanTask.ConfigureAwait(false);

            var outingDataContext = m_outingDataContextFactory(outingDataSpan.OutingDataProvider);
            await outingDataContext.InitializeAsync(cancellationToken)
                .ConfigureAwait(false);

            return m_outingDataSpanContextFactory(outingDataSpan, outingDataContext);
        }

        /// <summary>
        /// Assumes the semaphore is held; the null-conditional check lets a first load, with no
        /// datum span yet, fall through to the provider.
        /// </summary>
        private async Task<IOutingDataSpanContext> LoadDatumSpanAsync(IOuting outing, CancellationToken cancellationToken)
        {
            // An outing already inside the current datum span returns that span without calling
            // the provider, so repeating an update with the same outing does no reload.
            if (m_datumSpan.Value?.ContainsOuting(outing) == true)
            {
                return m_datumSpan.Value;
            }

            try
            {
                // The task is awaited inside CreateOutingDataSpanContextAsync, so a missing track
                // surfaces within this try and is logged here.
                var outingDataSpanTask = m_analysisEngineSession.AnalysisDataProvider.LoadDatumSpanAsync(outing, cancellationToken);
                var datumSpan = await CreateOutingDataSpanContextAsync(outingDataSpanTask, cancellationToken)
                    .ConfigureAwait(false);

                return datumSpan;
            }
            catch (TrackNotFoundException exception)
            {
                m_logger.Log(LogSeverity.Error, $"Could not find the track associated with datum outing {outing.Id}: {exception.Message}.");
                // Rethrown unchanged so each caller chooses whether to wrap it or collect it.
                throw;
            }
        }

        private async Task<IOutingDataSpanContext> LoadPrimarySpanAsync(IOuting outing, CancellationToken cancellationToken)
        {
            if (m_primarySpan.Value?.ContainsOuting(outing) == true)
            {
                return m_primarySpan.Value;
            }

            try
            {
                // Loads the primary into the provider's first comparison slot, replacing whatever
                // was there.
                var outingDataSpanTask = m_analysisEngineSession.AnalysisDataProvider.LoadOrReplaceFirstComparisonSpanAsync(outing, cancellationToken);
                var primarySpan = await CreateOutingDataSpanContextAsync(outingDataSpanTask, cancellationToken)
                    .ConfigureAwait(false);

                return primarySpan;
            }
            catch (TrackNotFoundException exception)
            {
                m_logger.Log(LogSeverity.Error, $"Could not find the track associated with primary outing {outing.Id}: {exception.Message}.");
                throw;
            }
        }

        /// <summary>
        /// Assumes the semaphore is held. A track-not-found failure is logged and turned into a
        /// flag instead of being thrown; other exceptions propagate and skip the state update.
        /// </summary>
        private async Task UpdateTimeRegionsInternalAsync(AnalysisTimeRegionCalculationMode mode, CancellationToken cancellationToken)
        {
            bool failedToFindPrimaryTrack = false;
            bool failedToFindDatumTrack = false;

            try
            {
                await m_analysisEngineSession.AnalysisDataProvider.UpdateTimeRegionsAsync(mode, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (TrackNotFoundException exception)
            {
                // The exception names the side that failed, so at most one of the two flags is set
                // per call.
                if (exception.IsDatumOuting)
                {
                    failedToFindDatumTrack = true;
                }
                else
                {
                    failedToFindPrimaryTrack = true;
                }

                m_logger.Log(LogSeverity.Information, $"Could not load {(exception.IsDatumOuting ? "datum" : "primary")} track.");
            }

            // Reports the spans currently published. A side with no span passes null for both its
            // outing and its provider, and the mode passed in is recorded rather than the stored
            // one.
            m_analysisTrackStatesSession.Update(
                m_primarySpan.Value?.OutingDataProvider?.Outing,
                m_datumSpan.Value?.OutingDataProvider?.Outing,
                m_primarySpan.Value?.OutingDataProvider,
                m_datumSpan.Value?.OutingDataProvider,
                failedToFindPrimaryTrack,
                failedToFindDatumTrack,
                mode
            );
        }
        #endregion
    }
}
