/*
 * Shows one subrange statistic for the primary span and keeps it current as the primary span or
 * unit scheme changes. Initialization, primary changes and unit-scheme changes each record the new
 * state in fields and then call InternalUpdateRequesterAsync. Under a semaphore, that method drops
 * the old requester, resolves a unit from the channel metadata, loads a new statistic requester
 * and subscribes to it. From then on Value follows the requester's ValueChanged events, and any
 * failed step clears Value instead. Dispose unsubscribes from the current requester.
 */
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    /// <summary>
    /// Represents the view-model for a subrange statistic value.
    /// </summary>
    public partial class SubRangeStatisticViewModel : AnalysisBaseViewModel, ISubRangeStatisticViewModel
    {
        private readonly GalriRa.AnalysisEngine.Providers.Statistics.IStatisticDescriptor m_statisticDescriptor;
        private readonly ITaskRunner m_taskRunner;
        private readonly IChannelMetadata m_channelMetadata;
        /// <summary>
        /// Serializes InternalUpdateRequesterAsync so two overlapping updates cannot both subscribe
        /// requesters or interleave their field writes.
        /// </summary>
        private readonly ISemaphoreSlim m_updateRequesterSemaphore;
        private readonly ICancellationSynchronizer m_updateRequesterCancellationSynchronizer;
        private UnitTag m_unitTag;
        /// <summary>
        /// Null until initialization; it is written by initialization and primary changes and read
        /// only by the update.
        /// </summary>
        private IOutingDataSpanContext? m_primarySpan;
        /// <summary>
        /// The requester currently subscribed to; it is set to null at the start of every update
        /// and replaced only on a successful load.
        /// </summary>
        private IStatisticRequester? m_requester;
        private IMeasurement? m_value;
        private bool m_isDisposed;
        /// <summary>
        /// Stays default until initialization; the update treats default as no scheme and loads
        /// nothing.
        /// </summary>
        private UnitSchemeTag m_unitSchemeTag;

        /// <summary>
        /// Creates a new <see cref="SubRangeStatisticViewModel"/> instance.
        /// </summary>
        /// <param name="statisticDescriptor">The statistic descriptor.</param>
        /// <param name="channelStore">The channel store to use.</param>
        /// <param name="analysisSession">The lazy analysis session.</param>
        /// <param name="dispatcher">The lazy dispatcher.</param>
        /// <param name="logger">The lazy logger.</param>
        /// <param name="semaphoreFactory">The semaphore factory.</param>
        /// <param name="cancellationSynchronizerFactory">The factory function for a cancellation synchronizer.</param>
        /// <param name="taskRunner">The task runner to use.</param>
        [Obsolete("ViewModels should only be created through Autofac")]
        public SubRangeStatisticViewModel([ValidatedNotNull] GalriRa.AnalysisEngine.Providers.Statistics.IStatisticDescriptor statisticDescriptor,
            [ValidatedNotNull] IChannelStore channelStore, [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory,
            [ValidatedNotNull] ITaskRunner taskRunner)
            : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory)
        {
            _ = channelStore.ThrowIfNull(nameof(channelStore));

            m_statisticDescriptor = statisticDescriptor.ThrowIfNull(nameof(statisticDescriptor));
            m_taskRunner = taskRunner.ThrowIfNull(nameof(taskRunner));

            m_updateRequesterSemaphore = semaphoreFactory();
            m_updateRequesterCancellationSynchronizer = cancellationSynchronizerFactory();

            // The first source channel names the channel whose metadata supplies units; First
            // throws InvalidOperationException if the descriptor lists no source channels.
            string tag = m_statisticDescriptor.SourceChannelTags.First();

            (bool success, IChannelMetadata metadata) = channelStore.TryGetChannelMetadata(tag);

            // On failure the metadata field stays null, and the update then finds no unit and
            // clears the value.
            if (success)
                m_channelMetadata = metadata;

            Tag = tag;
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The flag makes a repeated Dispose skip the unsubscribe, while base.Dispose is still
            // called every time.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                if (m_requester is object)
                    m_requester.ValueChanged -= Requester_ValueChanged;
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc/>
        public UnitTag UnitTag
        {
            get => m_unitTag;
            private set => SetProperty(ref m_unitTag, value);
        }

        /// <inheritdoc/>
        public IMeasurement? Value
        {
            get => m_value;
            private set => SetProperty(ref m_value, value);
        }

        /// <inheritdoc/>
        public string Tag { get; }

        /// <inheritdoc/>
        protected override async ValueTask OnInitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum,
            UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken).ConfigureAwait(false);

            // The scheme is read from the session here, whereas OnUnitSchemeChangedAsync takes it
            // from its argument.
            m_unitSchemeTag = AnalysisSession.UnitSchemeTag.Value;
            m_primarySpan = primary;
            // The fields are written before the update so it sees this primary span and scheme
            // when it snapshots them.
            await InternalUpdateRequesterAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        protected override async ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext oldPrimary, IOutingDataSpanContext newPrimary, CancellationToken cancellationToken)
        {
            await base.OnPrimaryChangedAsync(oldPrimary, newPrimary, cancellationToken).ConfigureAwait(false);

            m_unitSchemeTag = AnalysisSession.UnitSchemeTag.Value;
            m_primarySpan = newPrimary;
            await InternalUpdateRequesterAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        protected override async ValueTask OnUnitSchemeChangedAsync(UnitSchemeTag oldUnitSchemeTag, UnitSchemeTag newUnitSchemeTag, CancellationToken cancellationToken)
        {
            await base.OnUnitSchemeChangedAsync(oldUnitSchemeTag, newUnitSchemeTag, cancellationToken).ConfigureAwait(false);

            m_unitSchemeTag = newUnitSchemeTag;
            await InternalUpdateRequesterAsync(cancellationToken).ConfigureAwait(false);
        }

        private async Task InternalUpdateRequesterAsync(CancellationToken cancellationToken)
        {
            // Holding the semaphore across the awaited load keeps one update's unsubscribe, load
            // and subscribe from interleaving with another's.
            using (await m_updateRequesterSemaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                if (m_requester is not null)
                {
                    // Unsubscribing first means a stale requester can no longer overwrite Value
                    // while the new one loads, or after this update fails.
                    m_requester.ValueChanged -= Requester_ValueChanged;
                    m_requester = null;
                }

                // These snapshots are taken under the semaphore, so a field written by a
                // concurrent change handler during the load does not mix two states in one update.
                IOutingDataSpanContext? primarySpan = m_primarySpan;
                UnitSchemeTag unitSchemeTag = m_unitSchemeTag;

                bool success = false;

                if (primarySpan is object && unitSchemeTag != default)
                {
                    UnitTag? unitTag = null;

                    try
                    {
                        // An ArgumentException from GetUnitFor is logged and handled like a
                        // missing unit, which leaves success false so that Value is cleared.
                        unitTag = m_channelMetadata?.GetUnitFor(unitSchemeTag);
                    }
                    catch (ArgumentException exception)
                    {
                        Logger.LogException(exception);
                    }

                    if (unitTag.HasValue)
                    {
                        IStatisticRequester? requester = null;

                        (success, requester) = await primarySpan.TryLoadSubRangeStatisticAsync(m_statisticDescriptor, unitTag.Value,
                            cancellationToken).ConfigureAwait(false);

                        if (success)
                        {
                            // UnitTag is taken from the requester, not from the unit looked up
                            // above, and is set only on success; after a failure it keeps the last
                            // loaded unit.
                            UnitTag = requester.UnitTag;

                            requester.ValueChanged += Requester_ValueChanged;
                            // Value is not set here; it changes only when this requester raises
                            // ValueChanged.
                            m_requester = requester;
                        }
                    }
                }

                // This covers every failed path: no primary span, a default scheme, no unit, or a
                // failed load.
                if (!success)
                    Value = null;
            }
        }

        private void Requester_ValueChanged(object sender, IMeasurement value, CancellationToken cancellationToken)
        {
            // The event's cancellation token is not checked, so every event from the subscribed
            // requester is shown.
            Value = value;
        }
    }
}
