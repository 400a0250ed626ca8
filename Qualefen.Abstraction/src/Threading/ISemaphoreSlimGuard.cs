/*
 * Disposable guard over a semaphore that can release and wait again, with timeout overloads
 * reporting entry as bool; SemaphoreSlimGuardFactory creates one from an ISemaphoreSlim.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public interface ISemaphoreSlimGuard : IDisposable
    {
        int Release();
        void Wait( CancellationToken cancellationToken = default );
        bool Wait( TimeSpan timeout, CancellationToken cancellationToken = default );

        Task WaitAsync( CancellationToken cancellationToken = default );
        Task<bool> WaitAsync( TimeSpan timeout, CancellationToken cancellationToken = default );
    }
}
