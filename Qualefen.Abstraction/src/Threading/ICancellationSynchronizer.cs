/*
 * Holds a current cancellation token source that callers can fetch, cancel, or cancel and create
 * again, either synchronously or through awaitable tasks.
 */
using System;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public interface ICancellationSynchronizer : IDisposable
    {
        ICancellationTokenSource CancellationTokenSource { get; }

        Task<ICancellationTokenSource> GetAsync();

        Task<ICancellationTokenSource> CancelAndCreateAsync();

        ICancellationTokenSource CancelAndCreate();

        void Cancel();

        Task CancelAsync();
    }
}
