/*
 * Keeps an analysis-side value in step with an app setting. Initialize converts the setting's
 * current value through the abstract Create and writes the result to the notifiable analysis
 * value, then subscribes to the setting's ValueChanged so later changes take the same path. Each
 * write goes through UpdateAnalysisSetting: it takes a fresh cancellation source from the
 * synchronizer, links the caller's token to it, and holds the semaphore while Create runs and the
 * result is stored. Initialize returns at once when the IInterlocked gate's TryEnter fails, and
 * Dispose detaches the handler.
 */
using System;
using System.Threading;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using GalriRa.Apps.Settings;
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.Apps.Analysis
{
    public abstract partial class AnalysisSettingUpdater<TAppSettingValue, TAnalysisSettingValue> : IAnalysisSettingUpdater, IDisposable
    {
        /// <summary>
        /// Lazy so the app setting is resolved only on first use; Dispose checks IsValueCreated so
        /// that disposing never forces that resolution.
        /// </summary>
        private readonly Lazy<IAppSetting<TAppSettingValue>> m_appSetting;
        private readonly INotifiableValue<TAnalysisSettingValue> m_analysisSetting;
        private readonly ISemaphoreSlim m_semaphore;
        private readonly ICancellationSynchronizer m_cancellationSynchronizer;
        private readonly IInterlocked m_interlocked;
        private bool m_disposed;

        protected AnalysisSettingUpdater(Lazy<IAppSetting<TAppSettingValue>> appSetting, INotifiableValue<TAnalysisSettingValue> analysisSetting, ISemaphoreSlim semaphore, ICancellationSynchronizer cancellationSynchronizer, IInterlocked interlocked)
        {
            m_appSetting = appSetting.ThrowIfNull(nameof(appSetting));
            m_analysisSetting = analysisSetting.ThrowIfNull(nameof(analysisSetting));
            m_semaphore = semaphore.ThrowIfNull(nameof(semaphore));
            m_cancellationSynchronizer = cancellationSynchronizer.ThrowIfNull(nameof(cancellationSynchronizer));
            m_interlocked = interlocked.ThrowIfNull(nameof(interlocked));
        }

        public void Initialize(CancellationToken cancellationToken = default)
        {
            if (!m_interlocked.TryEnter())
            {
                return;
            }

            try
            {
                UpdateAnalysisSetting(m_appSetting.Value.Value, cancellationToken);

                m_appSetting.Value.ValueChanged += m_appSetting_ValueChanged;
            }
            catch(OperationCanceledException)
            {
                // Releasing the gate on cancellation lets a later Initialize call try again before
                // the exception is rethrown to the caller.
                m_interlocked.Release();

                throw;
            }
        }

        /// <summary>
        /// Catching OperationCanceledException keeps a canceled update from escaping to whatever
        /// raised ValueChanged; other exceptions are not caught here.
        /// </summary>
        private void m_appSetting_ValueChanged(object sender, ValueChangedEventArgs<TAppSettingValue> e)
        {
            try
            {
                UpdateAnalysisSetting(e.NewValue);
            }
            catch(OperationCanceledException)
            {
            }
        }

        private void UpdateAnalysisSetting(TAppSettingValue appSettingValue, CancellationToken cancellationToken = default)
        {
            var cts = m_cancellationSynchronizer.CancelAndCreate();

            // Linking the caller's token means canceling it also cancels cts, which abandons the
            // semaphore wait below.
            _ = cancellationToken.Register(cts.Cancel);

            using(m_semaphore.Enter(cts.Token))
            {
                m_analysisSetting.Value = Create(appSettingValue);
            }
        }

        protected abstract TAnalysisSettingValue Create(TAppSettingValue appSettingValue);
    }

    public partial class AnalysisSettingUpdater<TAppSettingValue, TAnalysisSettingValue>
    {
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing more, and Dispose(false) does
            // nothing at all.
            if (!m_disposed & disposing)
            {
                m_disposed = true;

                if (m_appSetting.IsValueCreated)
                {
                    m_appSetting.Value.ValueChanged -= m_appSetting_ValueChanged;
                }
            }
        }
    }
}
