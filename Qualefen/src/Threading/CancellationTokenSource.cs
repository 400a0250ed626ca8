/*
 * Adapts the framework CancellationTokenSource to ICancellationTokenSource; each explicit
 * interface member forwards straight to the matching base member, so a source used through the
 * interface behaves exactly like the framework type.
 */
using System;
using System.Threading;

namespace Qualefen.Threading
{
    public class CancellationTokenSource : System.Threading.CancellationTokenSource, ICancellationTokenSource
    {
        bool ICancellationTokenSource.IsCancellationRequested => base.IsCancellationRequested;

        CancellationToken ICancellationTokenSource.Token => base.Token;

        void ICancellationTokenSource.Cancel() => base.Cancel();

        void ICancellationTokenSource.CancelAfter(TimeSpan delay) => base.CancelAfter(delay);
    }
}
