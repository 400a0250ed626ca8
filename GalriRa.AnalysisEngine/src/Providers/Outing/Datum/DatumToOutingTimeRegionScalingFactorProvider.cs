/*
 * Supplies the scaling factor that applies at a given outing time, computed against the session's
 * active datum span. It wraps a sorted scaling-factor collection built for one tag and outing.
 * When the datum span changes, the base class calls OnDatumChangedAsync, which moves the Range
 * change subscription from the old span to the new one and repopulates the collection. When the
 * current span's range changes, Range_ValueChanged repopulates it again. A semaphore keeps
 * repopulation and lookups from overlapping, and the collection's Invalidated event is forwarded
 * as this provider's Invalidated.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Sessions;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum
{
    /// <summary>
    /// Provides datum scaling factors to the times in the outing
    /// </summary>
    public class DatumToOutingTimeRegionScalingFactorProvider : DatumDataProvider, IDatumToOutingTimeRegionScalingFactorProvider
    {
        private readonly IAnalysisEngineSession m_analysisEngineSession;
        private readonly ISortedTimeRangeScalingFactors m_sortedTimeRangeScalingFactors;
        private readonly ISemaphoreSlim m_semaphore;
        private readonly ICancellationSynchronizer m_rangeCancellationSynchronizer;
        /// <summary>
        /// The span whose Range currently has Range_ValueChanged attached, kept so DisposeOnce can
        /// detach it.
        /// </summary>
        private IOutingDataSpan? m_hookedDatumSpan;

        public DatumToOutingTimeRegionScalingFactorProvider(string tag, IOutingDataProvider outingDataProvider, [ValidatedNotNull] IAnalysisEngineSession analysisEngineSession, SortedTimeRangeScalingFactorsFactory sortedTimeRangeScalingFactorsFactory, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
            : base(analysisEngineSession, semaphoreFactory, cancellationSynchronizerFactory)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            outingDataProvider.ThrowIfNull(nameof(outingDataProvider));

            sortedTimeRangeScalingFactorsFactory.ThrowIfNull(nameof(sortedTimeRangeScalingFactorsFactory));

            m_sortedTimeRangeScalingFactors = sortedTimeRangeScalingFactorsFactory(tag, outingDataProvider);

            m_sortedTimeRangeScalingFactors.Invalidated += m_sortedTimeRangeScalingFactors_Invalidated;

            m_analysisEngineSession = analysisEngineSession;

            m_rangeCancellationSynchronizer = cancellationSynchronizerFactory();

            m_semaphore = semaphoreFactory();
        }

        protected override void DisposeOnce()
        {
            m_sortedTimeRangeScalingFactors.Invalidated -= m_sortedTimeRangeScalingFactors_Invalidated;

            var hookedDatumSpan = m_hookedDatumSpan;
            if (hookedDatumSpan != null)
            {
                hookedDatumSpan.Range.ValueChanged -= Range_ValueChanged;
            }

            base.DisposeOnce();
        }

        /// <summary>
        /// The new span is hooked even when the calculation is cancelled, so a later change to its
        /// range still triggers a recalculation.
        /// </summary>
        protected override async Task OnDatumChangedAsync(IOutingDataSpan? oldDatumSpan, IOutingDataSpan? newDatumSpan, CancellationToken cancellationToken)
        {
            if (oldDatumSpan != null)
            {
                oldDatumSpan.Range.ValueChanged -= Range_ValueChanged;
            }

            try
            {
                await CalculateScalingFactorsAsync(newDatumSpan, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            { }

            if (newDatumSpan != null)
            {
                newDatumSpan.Range.ValueChanged += Range_ValueChanged;
            }

            m_hookedDatumSpan = newDatumSpan;
        }

        /// <summary>
        /// Holding the semaphore keeps this lookup from running while CalculateScalingFactorsAsync
        /// is rebuilding the collection.
        /// </summary>
        public async Task<double> GetScalingFactorAtAsync(TimeSpan time, CancellationToken cancellationToken = default)
        {
            double retVal;

            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                retVal = m_sortedTimeRangeScalingFactors.GetScalingFactor(time);
            }

            return retVal;
        }

        private async Task CalculateScalingFactorsAsync(IOutingDataSpan? datumSpan, CancellationToken cancellationToken)
        {
            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                await m_sortedTimeRangeScalingFactors.RepopulateAsync(datumSpan, cancellationToken).ConfigureAwait(false);
            }
        }

        private async void Range_ValueChanged(object? sender, ValueChangedEventArgs<ITimeRange?> e)
        {
            // Cancels the token handed to an earlier range-triggered recalculation, so when the
            // range changes repeatedly only the latest change carries on.
            var rangeCancellationSynchronizer = await m_rangeCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);

            try
            {
                var datumSpan = m_analysisEngineSession.AnalysisDataProvider.DatumSpan.Value;

                // Events from a span that is no longer the active datum are ignored; sender is
                // compared by reference with the current span's Range.
                if (datumSpan?.Range == sender)
                {
                    await CalculateScalingFactorsAsync(datumSpan, rangeCancellationSynchronizer.Token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            { }
        }

        /// <summary>
        /// Repopulation raises the collection's Invalidated, so listeners of this provider learn
        /// that the factors changed.
        /// </summary>
        private void m_sortedTimeRangeScalingFactors_Invalidated(object? sender, EventArgs e)
        {
            Invalidate();
        }
    }
}
