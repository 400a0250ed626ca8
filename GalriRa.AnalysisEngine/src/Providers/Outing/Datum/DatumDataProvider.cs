/*
 * Base for providers whose data depends on the session's active datum span. InitializeAsync
 * subscribes to the session's DatumSpan notifiable value and runs a first update, and each later
 * change reruns the same update. An update cancels any earlier one still waiting and then takes
 * the semaphore. Only if the span object differs from the one last seen does it record the span
 * and call the subclass's OnDatumChangedAsync with the old and new spans. Subclasses raise
 * Invalidated through Invalidate once their data has been rebuilt.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Sessions;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum
{
    public abstract class DatumDataProvider : DisposableBase, IDatumDataProvider
    {
        private readonly IAnalysisEngineSession m_analysisEngineSession;
        private readonly ISemaphoreSlim m_semaphore;
        private readonly ICancellationSynchronizer m_datumCancellationSynchronizer;

        public event EventHandler? Invalidated;

        private IOutingDataSpan? m_datumSpan;

        protected DatumDataProvider(IAnalysisEngineSession analysisEngineSession, Func<ISemaphoreSlim> semaphoreFactory, Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
        {
            m_analysisEngineSession = analysisEngineSession.ThrowIfNull(nameof(analysisEngineSession));

            m_datumCancellationSynchronizer = cancellationSynchronizerFactory.ThrowIfNull(nameof(cancellationSynchronizerFactory)).Invoke();
            m_semaphore = semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory)).Invoke();
        }

        protected override void DisposeOnce()
        {
            ActiveDataSpan.ValueChanged -= DatumSpan_ValueChanged;
        }

        protected abstract Task OnDatumChangedAsync(IOutingDataSpan? oldDatumSpan, IOutingDataSpan? newDatumSpan, CancellationToken cancellationToken);

        public IReadOnlyNotifiableValue<IOutingDataSpan?> ActiveDataSpan => m_analysisEngineSession.AnalysisDataProvider.DatumSpan;

        public async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            ActiveDataSpan.ValueChanged += DatumSpan_ValueChanged;

            await UpdateDatumSpanAsync().ConfigureAwait(false);
        }

        protected void Invalidate()
        {
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The event arguments are ignored and the current span value is reread inside
        /// UpdateDatumSpanAsync, so quick successive changes end up applying the latest value.
        /// </summary>
        private async void DatumSpan_ValueChanged(object? sender, ValueChangedEventArgs<IOutingDataSpan?> e)
        {
            await UpdateDatumSpanAsync().ConfigureAwait(false);
        }

        private async Task UpdateDatumSpanAsync()
        {
            // Cancels the token of any update still queued on the semaphore; that update throws on
            // entry or at the check below and ends silently in the catch.
            var cancellationTokenSource = await m_datumCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);

            var cancellationToken = cancellationTokenSource.Token;

            try
            {
                using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var oldDatumSpan = m_datumSpan;
                    var datumSpan = m_analysisEngineSession.AnalysisDataProvider.DatumSpan.Value;

                    // Reference comparison between interface values: raising the event with the
                    // same span object does no work, and a change from null to null is skipped
                    // too.
                    if (oldDatumSpan != datumSpan)
                    {
                        m_datumSpan = datumSpan;

                        await OnDatumChangedAsync(oldDatumSpan, datumSpan, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException)
            { }
        }
    }
}
