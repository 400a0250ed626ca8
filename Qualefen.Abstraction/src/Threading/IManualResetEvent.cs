/*
 * Disposable event wrapper: Set signals it, and WaitOne overloads wait with optional timeout and
 * cancellation.
 */
using System;
using System.Threading;

namespace Qualefen.Threading
{
    public interface IManualResetEvent : IDisposable
    {
        void Set();

        bool WaitOne();
        bool WaitOne( CancellationToken cancellationToken );
        bool WaitOne( TimeSpan timeout );
        bool WaitOne( TimeSpan timeout, CancellationToken cancellationToken );
    }
}
