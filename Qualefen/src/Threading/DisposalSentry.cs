/*
 * Lets work run only while an object is still live, and lets disposal wait until no such work is
 * in flight. m_count counts active entries from TryEnter, Call and CallAsync. Once the count is
 * zero, TryBecomeDisposable flips it to a large negative value that makes later TryEnter calls
 * fail. The WaitUntilDisposable variants poll for that transition, the synchronous one with a
 * ten-second limit and the async ones through the task runner.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Autofac.Core.Lifetime;
using Qualefen.Extensions;

namespace Qualefen.Threading
{
    public class DisposalSentry : IDisposalSentry
    {
        public DisposalSentry(ITaskRunner taskRunner)
        {
            m_taskRunner = taskRunner.ThrowIfNull(nameof(taskRunner));
        }
        
        public bool TryEnter()
        {
            // In the disposable state the count sits near int.MinValue / 2, so the increment still
            // yields a negative number: -1073741824 becomes -1073741823, which is below 1, and the
            // increment is undone.
            if (System.Threading.Interlocked.Increment(ref m_count) < 1)
            {
                System.Threading.Interlocked.Decrement(ref m_count);
                return false;
            }

            return true;
        }

        public void Release()
        {
            // Releasing after disposal also throws, since -1073741824 minus one is still negative.
            if (System.Threading.Interlocked.Decrement(ref m_count) < 0)
                throw new InvalidOperationException($"There are now more {nameof(Release)}()s than successful {nameof(TryEnter)}()s (or have already become disposable).");
        }

        public void Call(Action work)
        {
            work.ThrowIfNull(nameof(work));
            // When the sentry is already disposable, work is skipped silently rather than run.
            if (!TryEnter())
                return;

            try
            {
                work();
            }
            catch (ObjectDisposedException e) when (IsDeadLifetimeScopeException(e))
            {
                // this happens when the thing becomes disposable while `work` is executing.
            }
            finally
            {
                Release();
            }
        }
        
        public async Task CallAsync(Func<Task> work)
        {
            work.ThrowIfNull(nameof(work));
            if (!TryEnter())
                return;

            try
            {
                await work().ConfigureAwait(false);
            }
            catch (ObjectDisposedException e) when (IsDeadLifetimeScopeException(e))
            {
                // this happens when the thing becomes disposable while `work` is executing.
            }
            finally
            {
                Release();
            }
        }

        public bool TryBecomeDisposable()
        {
            // Only an idle count of zero is swapped for int.MinValue / 2; a positive result means
            // entries are still held, and the count is left unchanged.
            int result = System.Threading.Interlocked.CompareExchange(ref m_count, s_disposableBaseCount, 0);
            // Anything below int.MinValue / 4 (-536870912) is treated as already disposable,
            // leaving room for about 536 million concurrent failed TryEnter increments before the
            // state could be misread.
            if (result == 0 || IsDisposable(result))
                return true;

            if (result < 0)
                throw new InvalidOperationException($"There were more {nameof(Release)}()s than successful {nameof(TryEnter)}()s (or an implausable number of pending failed {nameof(TryEnter)}()s).");

            return false;
        }

        public void WaitUntilDisposable()
        {
            if (TryBecomeDisposable())
                return;
            
            using System.Threading.CancellationTokenSource cts = new(s_waitTimeout);
            // If work is still entered after ten seconds, ThrowIfCancellationRequested ends the
            // loop with an OperationCanceledException.
            WaitUntilDisposable(cts.Token);
        }

        public void WaitUntilDisposable(CancellationToken cancellationToken)
        {
            while (!TryBecomeDisposable())
            {
                // The loop polls every millisecond, and the token is checked only after each
                // sleep.
                Thread.Sleep(1);
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        public async ValueTask WaitUntilDisposableAsync()
        {
            if (TryBecomeDisposable())
                return;

            // The blocking poll, including its ten-second limit, is passed to m_taskRunner and
            // awaited.
            await m_taskRunner.RunAsync(WaitUntilDisposable).ConfigureAwait(false);
        }

        public async ValueTask WaitUntilDisposableAsync(CancellationToken cancellationToken)
        {
            if (TryBecomeDisposable())
                return;

            await m_taskRunner.RunAsync(() => WaitUntilDisposable(cancellationToken), cancellationToken).ConfigureAwait(false);
        }

        private static bool IsDisposable(int count)
            => count < s_disposableMaxCount;
        
        [ExcludeFromCodeCoverage]
        private static bool IsDeadLifetimeScopeException(ObjectDisposedException e)
        {
            StackTrace stackTrace = new(e);
            if (stackTrace.FrameCount <= 0)
                return false;

            // Only an ObjectDisposedException whose top frame is a method declared on Autofac's
            // LifetimeScope counts, so other disposal errors from work still propagate.
            return stackTrace.GetFrames()[0]?.GetMethod()?.DeclaringType == typeof(LifetimeScope);
        }

        private static readonly TimeSpan s_waitTimeout = TimeSpan.FromSeconds(10);
        private const int s_disposableBaseCount = int.MinValue / 2;
        private const int s_disposableMaxCount = int.MinValue / 4;
        
        private readonly ITaskRunner m_taskRunner;
        private volatile int m_count;
    }
}
