/*
 * Lets a caller stop waiting for a task when a token is cancelled, without stopping the task
 * itself. Trivial cases return early; otherwise a wrapper races the task against a
 * TaskCompletionSource that the token's callback completes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Extensions
{
    public static class TaskExtensions
    {
        public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken, bool continueOnCapturedContext = false)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // A token that can never cancel, or an already finished task, needs no wrapper, so the
            // same task object is returned.
            if (!cancellationToken.CanBeCanceled || task.IsCompleted)
                return task;

            // An already cancelled token gives a cancelled task at once, even if the original is
            // still running.
            if (cancellationToken.IsCancellationRequested)
                return Task.FromCanceled<T>(cancellationToken);

            return WrapTaskWithCancellation(task, continueOnCapturedContext, cancellationToken);
        }

        public static Task WithCancellation(this Task task, CancellationToken cancellationToken, bool continueOnCapturedContext = false)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            if (!cancellationToken.CanBeCanceled || task.IsCompleted)
                return task;

            if (cancellationToken.IsCancellationRequested)
                return Task.FromCanceled(cancellationToken);

            return WrapTaskWithCancellation(task, continueOnCapturedContext, cancellationToken);
        }

        private static async Task<T> WrapTaskWithCancellation<T>(Task<T> task, bool continueOnCapturedContext, CancellationToken cancellationToken)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();
            // The callback completes the source when the token fires. Passing it as state keeps
            // the lambda static, and the using block detaches the registration.
            using (cancellationToken.Register(static state =>
            {
                var tcs = (TaskCompletionSource<bool>)state;
                tcs.TrySetResult(true);
            }, taskCompletionSource))
            {
                await Task.WhenAny(task, taskCompletionSource.Task).ConfigureAwait(continueOnCapturedContext);
                // Cancellation is checked after either task wins, so a fired token makes the
                // wrapper end cancelled even if the original also finished; the original task
                // keeps running.
                cancellationToken.ThrowIfCancellationRequested();
            }
            // Reached only when the token has not fired, so the task has finished; awaiting it
            // returns its result or rethrows its exception.
            return await task.ConfigureAwait(continueOnCapturedContext);
        }

        private static async Task WrapTaskWithCancellation(Task task, bool continueOnCapturedContext, CancellationToken cancellationToken)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(static state =>
            {
                var tcs = (TaskCompletionSource<bool>)state;
                tcs.TrySetResult(true);
            }, taskCompletionSource))
            {
                await Task.WhenAny(task, taskCompletionSource.Task).ConfigureAwait(continueOnCapturedContext);
                cancellationToken.ThrowIfCancellationRequested();
            }
            await task.ConfigureAwait(continueOnCapturedContext);
        }
    }
}
