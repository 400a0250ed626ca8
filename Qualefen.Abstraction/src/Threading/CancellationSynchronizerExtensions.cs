using System;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public static class CancellationSynchronizerExtensions
    {
        /// <summary>
        /// Cancels the synchronizer's current pass and starts a new one. The returned source is
        /// cancelled when a later pass starts or when the given token is cancelled; disposing it
        /// ends this pass.
        /// </summary>
        public static async Task<ICancellationTokenSource> AcquireAsync(this ICancellationSynchronizer cancellationSynchronizer, CancellationToken cancellationToken = default)
        {
            var passSource = await cancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);
            return new LinkedCancellationTokenSource(System.Threading.CancellationTokenSource.CreateLinkedTokenSource(passSource.Token, cancellationToken));
        }

        private sealed class LinkedCancellationTokenSource(System.Threading.CancellationTokenSource source) : ICancellationTokenSource
        {
            public bool IsCancellationRequested => source.IsCancellationRequested;

            public CancellationToken Token => source.Token;

            public void Cancel() => source.Cancel();

            public void CancelAfter(TimeSpan delay) => source.CancelAfter(delay);

            public void Dispose() => source.Dispose();
        }
    }
}
