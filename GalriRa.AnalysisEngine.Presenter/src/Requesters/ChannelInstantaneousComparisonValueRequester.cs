/*
 * Produces a comparison measurement from two channels: the primary channel's value at its span
 * cursor and the reference channel's value at the reference span cursor, both in one requested
 * unit. The base classes re-query when the primary cursor moves or the primary provider is
 * invalidated. This class also hooks the reference span's cursor-synced and sync-state events, so
 * each of these pushes a fresh pair through TriggerUpdateAsync. Each request reads both channels
 * concurrently, converts each from its own provider unit where needed, and hands the two results
 * to the injected factory.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Presenter.Data;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Data;
using Qualefen.Services;
using Qualefen.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
    public class ChannelInstantaneousComparisonValueRequester
        : ChannelInstantaneousValueRequesterBase<IChannelDataProvider, IComparisonMeasurement>,
        IChannelComparisonValueRequester
    {
        /// <summary>
        /// Read only through GetRawMeasurementAsync, which skips it unless the reference cursor is
        /// synced; the primary provider is the base's ChannelDataProvider.
        /// </summary>
        private readonly IChannelDataProvider m_referenceChannelDataProvider;
        private readonly ComparisonMeasurementFactory m_comparisonMeasurementFactory;
        private readonly bool m_primaryRequiresUnitConversion;
        private readonly bool m_referenceRequiresUnitConversion;
        /// <summary>
        /// Separate from the bases' private flags, so each level of the Dispose chain removes its
        /// own handlers once.
        /// </summary>
        private bool m_isDisposed;

        public ChannelInstantaneousComparisonValueRequester
        (
            IChannelDataProvider primaryChannelDataProvider,
            IChannelDataProvider referenceChannelDataProvider,
            IOutingDataSpan primaryOutingDataSpan,
            IOutingDataSpan referenceOutingDataSpan,
            UnitTag unitTag,
            IUnitsDatabaseService unitsDatabaseService,
            ITaskRunner taskRunner,
            Func<ICancellationSynchronizer> cancellationSynchronizerFactory,
            ComparisonMeasurementFactory comparisonMeasurementFactory
        )
            : base
            (
                primaryChannelDataProvider,
                primaryOutingDataSpan,
                unitsDatabaseService,
                taskRunner,
                cancellationSynchronizerFactory
            )
        {
            m_referenceChannelDataProvider = referenceChannelDataProvider
                ?? throw new ArgumentNullException
                (
                    nameof(referenceChannelDataProvider)
                );
            m_comparisonMeasurementFactory = comparisonMeasurementFactory
                ?? throw new ArgumentNullException
                (
                    nameof(comparisonMeasurementFactory)
                );

            // The unit must be valid for both channels' quantities. This first call is made only
            // for its NotSupportedException. The second call's result becomes UnitTag, which
            // TryPerformConversion converts into, so it must be set before any request runs.
            ThrowOrGetUnitTag(primaryChannelDataProvider, unitTag);
            UnitTag = ThrowOrGetUnitTag(referenceChannelDataProvider, unitTag);
            // Each channel is compared to the target unit on its own; for example, a primary
            // already in the target unit and a reference in another unit give false here and true
            // for the reference.
            m_primaryRequiresUnitConversion = RequiresUnitConversion(
                primaryChannelDataProvider,
                unitTag);
            m_referenceRequiresUnitConversion = RequiresUnitConversion(
                referenceChannelDataProvider,
                unitTag);

            ReferenceOutingDataSpan = referenceOutingDataSpan ?? throw new ArgumentNullException
                                      (
                                          nameof(referenceOutingDataSpan)
                                      );
            // The reference span is watched for cursor syncs and sync-state changes but not for
            // CursorChanged, so a reference cursor move alone does not re-query; either hooked
            // event re-reads both channels.
            ReferenceOutingDataSpan.CursorSynced += ReferenceOutingDataSpan_CursorSynced;
            ReferenceOutingDataSpan.CursorSyncStateChanged += Span_CursorSyncStateChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // The base chain runs first and drops the primary span and provider handlers before
            // the reference span handlers are removed here.
            base.Dispose(disposing);

            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                ReferenceOutingDataSpan.CursorSynced -= ReferenceOutingDataSpan_CursorSynced;
                ReferenceOutingDataSpan.CursorSyncStateChanged -= Span_CursorSyncStateChanged;
            }
        }

        public string Tag => ChannelDataProvider.Tag;

        protected IOutingDataSpan ReferenceOutingDataSpan { get; }

        protected override async Task<IComparisonMeasurement> RequestNewValueAsync
        (
            CancellationToken cancellationToken
        )
        {
            // Both reads start before either is awaited, so they run concurrently; the array order
            // makes values[0] the primary result and values[1] the reference result.
            var awaitables = new[]
            {
                ChannelDataProvider.GetValueAtAsync(OutingDataSpan.Cursor, cancellationToken).AsTask(),
                GetRawMeasurementAsync(ReferenceOutingDataSpan, m_referenceChannelDataProvider, cancellationToken).AsTask()
            };
            // If either read is cancelled, WhenAll surfaces an OperationCanceledException, which
            // the update loop in OutingValueRequester ignores, so no pair is published.
            var values = await Task.WhenAll(awaitables).ConfigureAwait(false);
            var primaryMeasurement = TryPerformConversion(
                values[0],
                ChannelDataProvider,
                m_primaryRequiresUnitConversion);
            var referenceMeasurement = TryPerformConversion(
                values[1],
                m_referenceChannelDataProvider,
                m_referenceRequiresUnitConversion);

            // A failed conversion leaves that side in its provider's unit, so the factory can
            // receive two measurements in different units.
            return m_comparisonMeasurementFactory(primaryMeasurement, referenceMeasurement);
        }

        private async void ReferenceOutingDataSpan_CursorSynced(object sender, EventArgs e)
        {
            await TriggerUpdateAsync().ConfigureAwait(false);
        }

        private async void Span_CursorSyncStateChanged
        (
            object sender,
            CursorSyncState e
        )
        {
            await TriggerUpdateAsync().ConfigureAwait(false);
        }

        private static ValueTask<IMeasurement> GetRawMeasurementAsync
        (
            IOutingDataSpan outingDataSpan,
            IChannelDataProvider channelDataProvider,
            CancellationToken cancellationToken
        )
        {
            // The reference channel is only read at the reference cursor while the span's cursor
            // is synced (Valid). In any other sync state the provider's NullMeasurement is returned and
            // nothing is fetched.
            if (outingDataSpan.CursorSyncState == CursorSyncState.Valid)
            {
                return channelDataProvider.GetValueAtAsync(
                    outingDataSpan.Cursor,
                    cancellationToken);
            }

            // A completed ValueTask around the provider's NullMeasurement keeps the WhenAll shape
            // above the same whether or not the reference is read.
            return new ValueTask<IMeasurement>(channelDataProvider.NullMeasurement);
        }
    }
}
