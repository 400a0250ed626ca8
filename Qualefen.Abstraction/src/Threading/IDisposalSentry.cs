/*
 * Coordinates work against disposal: TryEnter and Release bracket a call, Call and CallAsync wrap
 * work, and TryBecomeDisposable or the WaitUntilDisposable overloads, which can take a
 * cancellation token, mark or await readiness for disposal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public interface IDisposalSentry
    {
        bool TryEnter();
        void Release();

        void Call( Action work );
        Task CallAsync( Func<Task> work );
        bool TryBecomeDisposable();

        void WaitUntilDisposable();
        void WaitUntilDisposable( CancellationToken cancellationToken );
        ValueTask WaitUntilDisposableAsync();
        ValueTask WaitUntilDisposableAsync( CancellationToken cancellationToken );
    }
}
