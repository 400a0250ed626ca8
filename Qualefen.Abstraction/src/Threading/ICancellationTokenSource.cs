/*
 * Disposable wrapper over a cancellation token source exposing its token, immediate cancel and
 * delayed cancel.
 */
using System;
using System.Threading;

namespace Qualefen.Threading
{
    public interface ICancellationTokenSource : IDisposable
    {
        bool IsCancellationRequested { get; }
        CancellationToken Token { get; }

        void Cancel();

        void CancelAfter( TimeSpan delay );
    }
}
