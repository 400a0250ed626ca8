/*
 * Base class for view-models that show a primary value, a reference value and the difference
 * between them. Initialization and every primary, datum or unit-scheme change end in
 * UpdateRequestersAsync, which hands work to the task runner without awaiting it. That work, under
 * a semaphore, unsubscribes the old requesters, asks the subclass for a value requester and, when
 * both spans exist, a comparison requester, then subscribes to whichever it gets. The two
 * ValueChanged handlers set Value, ReferenceValue and Delta; when there is no comparison
 * requester, the properties are filled at once from the plain value requester. UpdateWidestValues
 * adds a delta range derived from the widest minimum and maximum.
 */
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.Data;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.Tags.Schema;
using Autofac.Features.OwnedInstances;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    /// <summary>
    /// Represents the base-class for view-model instances that compare values.
    /// </summary>
    public abstract class ValueComparisonViewModelBase : ValueViewModelBase
    {
        private readonly Lazy<ITaskRunner> m_taskRunner;
        /// <summary>
        /// Hands each update a fresh token source, whose token gates the immediate property refresh
        /// at the end of that update.
        /// </summary>
        private readonly ICancellationSynchronizer m_updateCancellationSynchronizer;
        /// <summary>
        /// Makes updates run one at a time, so one update replaces and subscribes the requester
        /// fields before the next one unsubscribes them.
        /// </summary>
        private readonly ISemaphoreSlim m_updateRequestersSemaphore;
        private bool m_disposed;
        private IOutingValueRequester<IMeasurement>? m_valueRequester;
        /// <summary>
        /// Both requesters may be subscribed at once, and both handlers write Value.
        /// </summary>
        private IOutingValueRequester<IComparisonMeasurement>? m_comparisonValueRequester;
        private IMeasurement? m_referenceValue;
        private double? m_delta;
        /// <summary>
        /// Holds two entries, built from the minimum and maximum deltas in UpdateWidestValues.
        /// </summary>
        private IEnumerable<double>? m_widestDeltas;

        /// <summary>
        /// Creates a new <see cref="ValueComparisonViewModelBase"/> instance.
        /// </summary>
        /// <param name="tag">The tag this viewmodel represents.</param>
        /// <param name="analysisSession">The lazy analysis session.</param>
        /// <param name="dispatcher">The lazy dispatcher.</param>
        /// <param name="logger">The lazy logger to use.</param>
        /// <param name="semaphoreFactory">The factory for creating semaphores.</param>
        /// <param name="cancellationSynchronizerFactory">The factory for creating cancelation synchronizers.</param>
        /// <param name="taskRunner">The task runner.</param>
        /// <param name="channelStore">The channel store.</param>
        protected ValueComparisonViewModelBase(string tag, [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory, [ValidatedNotNull] Lazy<ITaskRunner> taskRunner,
            [ValidatedNotNull] IChannelStore channelStore)
            : base(tag, analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory, channelStore)
        {
            m_taskRunner = taskRunner.ThrowIfNull(nameof(taskRunner));
            m_updateCancellationSynchronizer = cancellationSynchronizerFactory();
            m_updateRequestersSemaphore = semaphoreFactory();
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The unsubscribe and the synchronizer disposal run only once, and base.Dispose is
            // called only on that first disposing call.
            if (disposing & !m_disposed)
            {
                m_disposed = true;

                UnHookRequesters(m_valueRequester, m_comparisonValueRequester);

                m_updateCancellationSynchronizer.Dispose();
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Provides the reference value.
        /// </summary>
        public IMeasurement? ReferenceValue
        {
            get => m_referenceValue;
            private set => SetProperty(ref m_referenceValue, value);
        }

        /// <summary>
        /// Provides the delta value.
        /// </summary>
        public double? Delta
        {
            get => m_delta;
            private set => SetProperty(ref m_delta, value);
        }

        /// <summary>
        /// Provides the widest deltas.
        /// </summary>
        public IEnumerable<double>? WidestDeltas
        {
            get => m_widestDeltas;
            private set => SetProperty(ref m_widestDeltas, value);
        }

        /// <summary>
        /// Creates the comparison value requester for the implementing type.
        /// </summary>
        /// <param name="primaryOutingDataSpanContext">The primary outing data span context to compare.</param>
        /// <param name="referenceOutingDataSpanContext">The reference outing data span context to compare.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the operation.</param>
        /// <returns>The value requester.</returns>
        protected abstract Task<IOutingValueRequester<IComparisonMeasurement>?> CreateComparisonValueRequester(
            IOutingDataSpanContext primaryOutingDataSpanContext, IOutingDataSpanContext referenceOutingDataSpanContext,
            CancellationToken cancellationToken);

        /// <summary>
        /// Creates the value requester for the implementing type.
        /// </summary>
        /// <param name="primaryOutingDataSpanContext">The primary outing data span context to compare.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the operation.</param>
        /// <returns>The value requester.</returns>
        protected abstract Task<IOutingValueRequester<IMeasurement>?> CreateValueRequester(
            IOutingDataSpanContext primaryOutingDataSpanContext,
            CancellationToken cancellationToken);

        /// <inheritdoc/>
        protected override async ValueTask OnInitializeAsync(IOutingDataSpanContext primary,
            IOutingDataSpanContext datum, UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken).ConfigureAwait(false);

            // Passes false, so no unhook runs before the first requesters are created.
            await UpdateRequestersAsync(primary, datum, cancellationToken, false).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        protected override async ValueTask OnUninitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum,
            CancellationToken cancellationToken)
        {
            // The fields keep their requesters after this call; they are replaced at the next
            // update.
            UnHookRequesters(m_valueRequester, m_comparisonValueRequester);

            await base.OnUninitializeAsync(primary, datum, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        protected override async ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext? oldPrimary, IOutingDataSpanContext? newPrimary,
            CancellationToken cancellationToken)
        {
            await base.OnPrimaryChangedAsync(oldPrimary, newPrimary, cancellationToken).ConfigureAwait(false);

            // The datum span is read from the session because only the primary span is passed in;
            // the datum handler does the same for the primary side.
            await UpdateRequestersAsync(newPrimary, AnalysisSession.DatumSpan.Value, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        protected override async ValueTask OnDatumChangedAsync(IOutingDataSpanContext? oldDatum, IOutingDataSpanContext? newDatum,
            CancellationToken cancellationToken)
        {
            await base.OnDatumChangedAsync(oldDatum, newDatum, cancellationToken).ConfigureAwait(false);

            await UpdateRequestersAsync(AnalysisSession.PrimarySpan.Value, newDatum, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        protected override async ValueTask OnUnitSchemeChangedAsync(UnitSchemeTag oldUnitSchemeTag, UnitSchemeTag newUnitSchemeTag, CancellationToken cancellationToken)
        {
            await base.OnUnitSchemeChangedAsync(oldUnitSchemeTag, newUnitSchemeTag, cancellationToken).ConfigureAwait(false);

            // A new scheme keeps both spans but still rebuilds both requesters from the session's
            // current spans.
            await UpdateRequestersAsync(AnalysisSession.PrimarySpan.Value, AnalysisSession.DatumSpan.Value, cancellationToken).ConfigureAwait(false);
        }


        /// <inheritdoc/>
        protected override void UpdateWidestValues(double? convertedMinimum, double? convertedMaximum)
        {
            base.UpdateWidestValues(convertedMinimum, convertedMaximum);

            // For example, a minimum of 2 and a maximum of 10 give minDelta -8 and maxDelta 8, the
            // largest negative and positive differences two values in that range can have. If
            // either bound is null, both deltas are null.
            double? minDelta = (convertedMinimum.HasValue && convertedMaximum.HasValue ? convertedMinimum - convertedMaximum : null),
                maxDelta = (convertedMinimum.HasValue && convertedMaximum.HasValue ? -(minDelta.GetValueOrDefault()) : null);

            WidestDeltas = new[] { GetWidestValue(minDelta, true), GetWidestValue(maxDelta, false) };
        }

        private async Task UpdateRequestersAsync(IOutingDataSpanContext? primarySpan, IOutingDataSpanContext? datumSpan, CancellationToken cancellationToken, bool unhookFirst = true)
        {
            // Obtained before the background work starts, so each call gets its own token; the
            // background task runs with that token, and the immediate refresh checks it.
            ICancellationTokenSource ongoingTokenSource = await m_updateCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);

            // The work is not awaited, so this method, and the session handlers that await it,
            // finish before the new requesters exist.
            m_taskRunner.Value.RunSilently(
                async () =>
                {
                    using Owned<ISemaphoreSlimGuard> _ = await m_updateRequestersSemaphore.EnterAsync(cancellationToken).ConfigureAwait(false);

                    if (unhookFirst)
                        UnHookRequesters(m_valueRequester, m_comparisonValueRequester);

                    // Without a primary span both requesters are null; the comparison requester
                    // also needs a datum span.
                    m_valueRequester = primarySpan is object ?
                       await CreateValueRequester(primarySpan, cancellationToken).ConfigureAwait(false) : null;

                    m_comparisonValueRequester = primarySpan is object && datumSpan is object ?
                        await CreateComparisonValueRequester(primarySpan, datumSpan, cancellationToken).ConfigureAwait(false) : null;

                    if (m_valueRequester is object)
                        m_valueRequester.ValueChanged += ValueRequester_ValueChanged;

                    if (m_comparisonValueRequester is object)
                        m_comparisonValueRequester.ValueChanged += ComparisonValueRequester_ValueChanged;

                    //Update the properties straight away
                    if (m_comparisonValueRequester is null)
                    {
                        // With no comparison, a null measurement clears ReferenceValue and Delta,
                        // and Value then comes from the value requester's current value, or null.
                        // With a comparison requester nothing is set here, and the properties wait
                        // for its first ValueChanged.
                        ComparisonValueRequester_ValueChanged(this, null, ongoingTokenSource.Token);
                        ValueRequester_ValueChanged(this, m_valueRequester?.Value, ongoingTokenSource.Token);
                    }
                },
                ongoingTokenSource.Token);
        }

        private void ValueRequester_ValueChanged(object sender, IMeasurement? value, CancellationToken cancellationToken)
        {
            // A cancelled token drops the update, so a refresh from a superseded update does not
            // overwrite the current value.
            if (!cancellationToken.IsCancellationRequested)
            {
                Value = value;
            }
        }

        private void ComparisonValueRequester_ValueChanged(object sender, IComparisonMeasurement? e, CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                double? delta = null;
                IMeasurement? primaryValue = null, referenceValue = null;

                if (e is object)
                {
                    primaryValue = e.PrimaryValue;
                    referenceValue = e.ReferenceValue;

                    // A NaN on either side leaves Delta null while both values are still shown.
                    // For example, a primary of 5.0 and a reference of 3.5 give a Delta of 1.5.
                    double x = primaryValue.AsDouble(), y = referenceValue.AsDouble();

                    if (!double.IsNaN(x) && !double.IsNaN(y))
                        delta = x - y;
                }

                // Checked again so that a cancellation arriving while the delta was computed stops
                // all three properties from being set, keeping them consistent with each other.
                if (!cancellationToken.IsCancellationRequested)
                {
                    Value = primaryValue;
                    ReferenceValue = referenceValue;
                    Delta = delta;
                }
            }
        }

        /// <summary>
        /// Takes the requesters as parameters and leaves the fields untouched; callers replace or
        /// keep the fields themselves.
        /// </summary>
        private void UnHookRequesters(IOutingValueRequester<IMeasurement>? valueRequester, IOutingValueRequester<IComparisonMeasurement>? comparisonValueRequester)
        {
            if (valueRequester is not null)
                valueRequester.ValueChanged -= ValueRequester_ValueChanged;

            if (comparisonValueRequester is not null)
                comparisonValueRequester.ValueChanged -= ComparisonValueRequester_ValueChanged;
        }
    }
}
