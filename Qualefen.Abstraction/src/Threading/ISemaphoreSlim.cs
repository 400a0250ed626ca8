/*
 * Puts SemaphoreSlim-style count, release and wait members behind an interface. It adds Enter and
 * EnterAsync, which return a guard inside Autofac Owned for the caller to dispose.
 */
using Autofac.Features.OwnedInstances;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public interface ISemaphoreSlim
    {
        int CurrentCount { get; }

        int Release();
        int Release( int releaseCount );

        void Wait();
        void Wait( CancellationToken cancellationToken );
        /// <summary>
        /// As with SemaphoreSlim, the timeout overloads report with a bool whether the semaphore
        /// was entered, while the overloads without a timeout return nothing.
        /// </summary>
        bool Wait( TimeSpan timeout );
        bool Wait( TimeSpan timeout, CancellationToken cancellationToken );

        Task WaitAsync();
        Task WaitAsync( CancellationToken cancellationToken );
        Task<bool> WaitAsync( TimeSpan timeout );
        Task<bool> WaitAsync( TimeSpan timeout, CancellationToken cancellationToken );

        /// <summary>
        /// Enter variants accept an optional timeout and cancellation token and wrap the guard in
        /// Owned, so the caller ends the hold by disposing it.
        /// </summary>
        Owned<ISemaphoreSlimGuard> Enter( CancellationToken cancellationToken = default );
        Owned<ISemaphoreSlimGuard> Enter( TimeSpan timeout, CancellationToken cancellationToken = default );
        Task<Owned<ISemaphoreSlimGuard>> EnterAsync( CancellationToken cancellationToken = default );
        Task<Owned<ISemaphoreSlimGuard>> EnterAsync( TimeSpan timeout, CancellationToken cancellationToken = default );
    }
}
