/*
 * Applies the app's time-region calculation mode to an analysis session. InitializeAsync passes
 * the setting's current value to the session's UpdateTimeRegionsAsync, then subscribes to
 * ValueChanged so later changes are applied the same way. It uses the same gate, cancellation
 * source and semaphore pattern as AnalysisSettingUpdater. Here, though, it awaits both the
 * semaphore and the session call, because the work is an asynchronous recalculation rather than a
 * value assignment.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Presenter;

namespace GalriRa.Apps.Analysis
{
    public partial class AnalysisTimeRegionCalculationModeSettingUpdater : IAnalysisTimeRegionCalculationModeSettingUpdater, IDisposable
    {
        private readonly Lazy<IAppSetting<AnalysisTimeRegionCalculationMode>> m_appSetting;
        private readonly ISemaphoreSlim m_semaphore;
        private readonly ICancellationSynchronizer m_cancellationSynchronizer;
        private readonly IInterlocked m_interlocked;
        private readonly IAnalysisSession m_analysisSession;
        private bool m_disposed;

        public AnalysisTimeRegionCalculationModeSettingUpdater(IAnalysisSession analysisSession, Lazy<IAppSettingsService> appSettingsService, ISemaphoreSlim semaphore, ICancellationSynchronizer cancellationSynchronizer, IInterlocked interlocked)
        {
            // Checked here because the lambda below only captures appSettingsService, so a null
            // would otherwise surface only when the setting is first read.
            _ = appSettingsService.ThrowIfNull(nameof(appSettingsService));

            m_analysisSession = analysisSession.ThrowIfNull(nameof(analysisSession));
            // ExecutionAndPublication makes concurrent first reads share a single GetEnum call and
            // the one setting object it returns.
            m_appSetting = new Lazy<IAppSetting<AnalysisTimeRegionCalculationMode>>(() => appSettingsService.Value.GetEnum<AnalysisTimeRegionCalculationMode>("AnalysisTimeRegionCalculationMode"), LazyThreadSafetyMode.ExecutionAndPublication);
            m_semaphore = semaphore.ThrowIfNull(nameof(semaphore));
            m_cancellationSynchronizer = cancellationSynchronizer.ThrowIfNull(nameof(cancellationSynchronizer));
            m_interlocked = interlocked.ThrowIfNull(nameof(interlocked));
        }

        public async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            if (!m_interlocked.TryEnter())
            {
                return;
            }

            try
            {
                // Because of ConfigureAwait(false), the subscription on the next line may run on a
                // thread-pool thread rather than in the caller's context.
                await UpdateAnalysisSettingAsync(m_appSetting.Value.Value, cancellationToken).ConfigureAwait(false);

                m_appSetting.Value.ValueChanged += m_appSetting_ValueChanged;
            }
            catch (OperationCanceledException)
            {
                // Cancellation releases the gate so InitializeAsync can be retried, and the
                // exception still reaches the caller.
                m_interlocked.Release();

                throw;
            }
        }

        /// <summary>
        /// Declared async void because event handlers return void; only cancellation is caught, and
        /// no task exists through which any other failure could be observed.
        /// </summary>
        private async void m_appSetting_ValueChanged(object sender, ValueChangedEventArgs<AnalysisTimeRegionCalculationMode> e)
        {
            try
            {
                await UpdateAnalysisSettingAsync(e.NewValue).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// As AnalysisSettingUpdater: a newer update cancels one still waiting, so the latest mode
        /// wins, and only one recalculation runs at a time.
        /// </summary>
        private async Task UpdateAnalysisSettingAsync(AnalysisTimeRegionCalculationMode mode, CancellationToken cancellationToken = default)
        {
            var cts = m_cancellationSynchronizer.CancelAndCreate();
            _ = cancellationToken.Register(cts.Cancel);

            // cts.Token bounds the semaphore wait and is also passed to UpdateTimeRegionsAsync, so
            // canceling either it or the caller's token can stop the session work itself.
            using (await m_semaphore.EnterAsync(cts.Token).ConfigureAwait(false))
            {
                await m_analysisSession.UpdateTimeRegionsAsync(mode, cts.Token).ConfigureAwait(false);
            }
        }
    }

    public partial class AnalysisTimeRegionCalculationModeSettingUpdater
    {
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed & disposing)
            {
                m_disposed = true;

                // Unsubscribes only if the Lazy was created, so disposing before InitializeAsync
                // never triggers the GetEnum call.
                if (m_appSetting.IsValueCreated)
                {
                    m_appSetting.Value.ValueChanged -= m_appSetting_ValueChanged;
                }
            }
        }
    }
}
