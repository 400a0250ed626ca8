/*
 * Checks the app cache usage against its quota, either on a repeating timer or when TriggerAsync
 * is called. When usage exceeds the quota, it passes the overage to a subclass through
 * OnCacheLimitExceeded. A try-enter guard lets only one check run at a time.
 */
namespace GalriRa.Apps.Services
{
    using Autofac;
    using Autofac.Features.OwnedInstances;
    using Qualefen;
    using Qualefen.Extensions;
    using Qualefen.Threading;
    using System;
    using System.Threading.Tasks;

    public abstract class StorageMonitorService : IStorageMonitorService, IStartable
    {
        private bool m_disposed;

        private readonly IStorageUsageService m_storageUsageService;
        private readonly IInterlocked m_interlocked;
        private readonly IDispatcher m_dispatcher;

        /// <summary>
        /// Owned, so disposing it also releases what the container created for the timer.
        /// </summary>
        private Owned<ITimer> m_timer;

        protected StorageMonitorService(IStorageUsageService storageUsageService, IInterlocked interlocked, IDispatcher dispatcher, TimerFactory timerFactory, Int32 refreshInterval = 60_000)
        {
            m_storageUsageService = storageUsageService.ThrowIfNull(nameof(storageUsageService));
            m_interlocked = interlocked.ThrowIfNull(nameof(interlocked));
            m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));
            // refreshInterval is in milliseconds, so the default of 60_000 means one check a
            // minute. The timer is created here but does not run until Start.
            m_timer = timerFactory.ThrowIfNull(nameof(timerFactory)).Invoke(TimeSpan.FromMilliseconds(refreshInterval));
            m_timer.Value.Elapsed += m_timer_Elapsed;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (!m_disposed && disposing)
            {
                m_disposed = true;

                if (m_timer != null)
                {
                    m_timer.Value.Elapsed -= m_timer_Elapsed;
                    m_timer.Dispose();
                }
            }
        }

        /// <summary>
        /// As an Autofac IStartable, Start is called when the container is built.
        /// </summary>
        public void Start()
        {
            m_timer.Value.Start();
        }

        public async ValueTask TriggerAsync()
        {
            await CheckCacheQuota().ConfigureAwait(false);
        }

        protected virtual async ValueTask CheckCacheQuota()
        {
            // If a check is already running, this call returns at once without checking.
            if (m_interlocked.TryEnter())
            {
                try
                {
                    // For example, a quota of 100 and usage of 130 give -30, so
                    // OnCacheLimitExceeded receives 30. Usage equal to the quota triggers nothing.
                    var spaceRemaining = m_storageUsageService.AppCacheQuotaBytes - m_storageUsageService.AppCacheUsageBytes;
                    if (spaceRemaining < 0)
                    {
                        await OnCacheLimitExceeded(Math.Abs(spaceRemaining)).ConfigureAwait(false);
                    }
                }
                finally
                {
                    m_interlocked.Release();
                }
            }
        }

        public abstract ValueTask OnCacheLimitExceeded(Int64 bytesExceededBy);

        /// <summary>
        /// Each tick runs the check through the dispatcher rather than on the timer's own thread.
        /// </summary>
        private async void m_timer_Elapsed(Object sender, EventArgs e)
        {
            await m_dispatcher.InvokeAsync(CheckCacheQuota).ConfigureAwait(false);
        }
    }
}
