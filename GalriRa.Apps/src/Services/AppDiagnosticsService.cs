/*
 * Gates diagnostic event tracking on the stored tracking-consent setting. The constructor applies
 * the current consent once and then subscribes to its changes, so Update runs at construction and
 * on each later change until Dispose unsubscribes. Update works inside the semaphore: it starts
 * the AppCenter wrapper the first time consent is true, and afterwards only switches it on or off.
 * TrackEvent reads only the volatile enabled flag, so events raised while consent is off are
 * dropped, not queued.
 */
using GalriRa.Apps.Logging;
using GalriRa.Apps.Settings;
using Qualefen.Data;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Apps.Services
{
    [Obsolete("AppCenter will be obsolete on 31/03/2025.")]
    public class AppDiagnosticsService : IAppDiagnosticsService
    {
        /// <summary>
        /// Guards Dispose so the handler is unsubscribed at most once.
        /// </summary>
        private bool m_isDisposed = false;

        private readonly ISemaphoreSlim m_semaphore;
        private readonly ICancellationSynchronizer m_cancellationSynchronizer;
        private readonly IAppCenterWrapper m_appCenterWrapper;
        private readonly IAppSecretSettingsService m_appSecretSettingsService;

        /// <summary>
        /// Read and written only inside the semaphore in Update and never reset, so Start runs at
        /// most once per instance.
        /// </summary>
        private bool m_started = false;
        /// <summary>
        /// Volatile because TrackEvent reads it without taking the semaphore that Update holds
        /// while writing it.
        /// </summary>
        private volatile bool m_enabled = false;

        private readonly IAppSetting<bool> m_trackingConsentGiven;

        public AppDiagnosticsService(IAppCenterWrapper appCenterWrapper, IAppSecretSettingsService appSecretSettingsService, IAppSettingsService appSettingsService,
            Func<ISemaphoreSlim> semaphoreFactory, Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
        {
            if (semaphoreFactory is null) { throw new ArgumentNullException(nameof(semaphoreFactory)); }
            if (cancellationSynchronizerFactory is null) { throw new ArgumentNullException(nameof(cancellationSynchronizerFactory)); }
            if (appSettingsService is null) { throw new ArgumentNullException(nameof(appSettingsService)); }

            m_appCenterWrapper = appCenterWrapper ?? throw new ArgumentNullException(nameof(appCenterWrapper));
            m_appSecretSettingsService = appSecretSettingsService ?? throw new ArgumentNullException(nameof(appSecretSettingsService));
            m_semaphore = semaphoreFactory();
            m_cancellationSynchronizer = cancellationSynchronizerFactory();
            m_trackingConsentGiven = appSettingsService.GetBool("TrackingConsentGiven");

            // Applying the stored value before subscribing means consent given in an earlier
            // session enables tracking straight away; changes made after this point arrive through
            // the handler.
            Update(m_trackingConsentGiven.Value);
            m_trackingConsentGiven.ValueChanged += AppSetting_TrackingConsentGiven_ValueChanged;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                // Only the subscription is released, so m_enabled keeps its last value and
                // TrackEvent keeps behaving as it did before Dispose.
                m_trackingConsentGiven.ValueChanged -= AppSetting_TrackingConsentGiven_ValueChanged;
            }
        }

        public void TrackEvent(string name, IReadOnlyDictionary<string, string>? properties = null)
        {
            if (m_enabled)
            {
                // Copies the read-only properties into a new dictionary for the wrapper; a null
                // properties argument is passed on as null.
                m_appCenterWrapper.TrackEvent(name, properties?.ToDictionary(x => x.Key, x => x.Value));
            }
        }

        private void AppSetting_TrackingConsentGiven_ValueChanged(object? sender, Qualefen.ValueChangedEventArgs<bool> e)
        {
            try
            {
                // A cancelled semaphore wait surfaces here as OperationCanceledException and is
                // ignored, so that consent change is simply not applied.
                Update(e.NewValue);
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void Update(bool hasConsent)
        {
            // Each update takes its token from CancelAndCreate and waits on the semaphore with it;
            // disposing the handle returned by Enter at the end of the block releases the
            // semaphore even if Start or SetEnabled throws.
            ICancellationTokenSource cancellationTokenSource = m_cancellationSynchronizer.CancelAndCreate();
            using (m_semaphore.Enter(cancellationTokenSource.Token))
            {
                if (hasConsent)
                {
                    if (!m_started)
                    {
                        // The secret is read under the key "AppCenter"; if GetAppSecret throws
                        // KeyNotFoundException, m_started stays false and the next consent change
                        // tries Start again.
                        m_appCenterWrapper.Start(m_appSecretSettingsService.GetAppSecret("AppCenter"), true, true);
                        m_started = true;
                    }
                    m_appCenterWrapper.SetEnabled(true);
                    m_enabled = true;
                }
                else
                {
                    // The flag is cleared first, so TrackEvent stops forwarding even if the
                    // wrapper was never started and there is nothing to disable.
                    m_enabled = false;

                    if (m_started)
                    {
                        // Disable AppCenter tracking.
                        m_appCenterWrapper.SetEnabled(false);
                    }
                }
            }
        }
    }
}
