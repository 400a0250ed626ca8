/*
 * Keeps one current cancellation token source behind a semaphore, so that starting a new operation
 * cancels the one before it. CancelAndCreate and CancelAndCreateAsync cancel whatever source is
 * current, get a fresh one from the factory and store it. Cancel, CancelAsync, GetAsync and the
 * CancellationTokenSource property only act on or read that stored source. Every one of these
 * paths enters the same semaphore, so sync and async callers are serialized against each other,
 * and the guard is released when its using scope ends.
 */
using System;
using System.Threading.Tasks;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;

namespace Qualefen.Threading
{
    public class CancellationSynchronizer : ICancellationSynchronizer
    {
        public CancellationSynchronizer(Func<ISemaphoreSlim> semaphoreFactory, ICancellationTokenSourceFactory cancellationTokenSourceFactory)
        {
            semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory));
            // The semaphore is created once here and shared by every member; the factory itself is
            // not kept.
            m_semaphore = semaphoreFactory();
            m_cancellationTokenSourceFactory = cancellationTokenSourceFactory.ThrowIfNull(nameof(cancellationTokenSourceFactory));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            // Disposing cancels the current source, if any; the flag makes repeat calls do
            // nothing.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;
                m_cancellationTokenSource?.Cancel();
            }
        }
        
        public ICancellationTokenSource? CancellationTokenSource
        {
            // Reading under the semaphore means a caller never sees the field while
            // CancelAndCreate is replacing it.
            get
            {
                using Owned<ISemaphoreSlimGuard> guard = m_semaphore.Enter();
                return m_cancellationTokenSource;
            }
        }
        
        public async Task<ICancellationTokenSource?> GetAsync()
        {
            using Owned<ISemaphoreSlimGuard> guard = await m_semaphore.EnterAsync().ConfigureAwait(false);
            return m_cancellationTokenSource;
        }

        public async Task<ICancellationTokenSource> CancelAndCreateAsync()
        {
            using Owned<ISemaphoreSlimGuard> guard = await m_semaphore.EnterAsync().ConfigureAwait(false);
            // On the first call no source exists yet, so the field is null and nothing is
            // cancelled.
            m_cancellationTokenSource?.Cancel();
            ICancellationTokenSource cancellationTokenSource = m_cancellationTokenSourceFactory.Create();
            // The new source is stored before returning, so the next CancelAndCreate or Cancel
            // targets it; the previous source stays cancelled and is no longer referenced here.
            m_cancellationTokenSource = cancellationTokenSource;
            return cancellationTokenSource;
        }

        public ICancellationTokenSource CancelAndCreate()
        {
            using Owned<ISemaphoreSlimGuard> guard = m_semaphore.Enter();
            m_cancellationTokenSource?.Cancel(); // cancel the old token of operations invoked via this synchronizer
            ICancellationTokenSource cancellationTokenSource = m_cancellationTokenSourceFactory.Create();
            m_cancellationTokenSource = cancellationTokenSource;
            return cancellationTokenSource;
        }

        public void Cancel()
        {
            using Owned<ISemaphoreSlimGuard> guard = m_semaphore.Enter();
            m_cancellationTokenSource?.Cancel(); // cancel the old token of operations invoked via this synchronizer
        }

        public async Task CancelAsync()
        {
            using Owned<ISemaphoreSlimGuard> guard = await m_semaphore.EnterAsync().ConfigureAwait(false);
            m_cancellationTokenSource?.Cancel(); // cancel the old token of operations invoked via this synchronizer
        }

        private readonly ISemaphoreSlim m_semaphore;
        private readonly ICancellationTokenSourceFactory m_cancellationTokenSourceFactory;
        private bool m_isDisposed;
        private ICancellationTokenSource? m_cancellationTokenSource;
    }
}
