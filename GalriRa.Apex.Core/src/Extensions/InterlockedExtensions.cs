/*
 * Runs an action or async task only when the IInterlocked guard can be entered and skips it
 * silently otherwise. Once entered, the guard is released in a finally block, even when the work
 * throws.
 */
using Qualefen.Threading;

namespace GalriRa.Apex.Core.Extensions
{
    public static class InterlockedExtensions
    {
        public static void Execute(this IInterlocked interlocked, Action action)
        {
            if (!interlocked.TryEnter())
            {
                return;
            }

            try
            {
                action();
            }
            finally
            {
                interlocked.Release();
            }
        }

        public static async Task ExecuteAsync(this IInterlocked interlocked, Func<Task> task)
        {
            if (!interlocked.TryEnter())
            {
                return;
            }

            try
            {
                // Release waits for the task to finish, so the guard covers the whole asynchronous
                // work rather than only its synchronous start.
                await task().ConfigureAwait(false);
            }
            finally
            {
                interlocked.Release();
            }
        }
    }
}
