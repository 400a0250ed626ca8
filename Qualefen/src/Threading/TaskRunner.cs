/*
 * Runs work on the thread pool with Task.Run. The Async variants return the task. The Silently
 * variants drop it after attaching a continuation that logs each inner exception of a faulted
 * task. CallSilently starts the work on the calling thread instead, then logs faults the same way.
 * RunOnCurrentContext queues work on the current scheduler, attached to any parent task, and
 * DelayAsync wraps Task.Delay.
 */
namespace Qualefen.Threading;

using Qualefen.Extensions;
using Qualefen.Logging;

using System;
using System.Threading;
using System.Threading.Tasks;

public class TaskRunner : ITaskRunner
{
    private readonly ILogger m_logger;

    public TaskRunner(ILogger logger)
    {
        m_logger = logger.ThrowIfNull();
    }

    public void RunSilently(Action work, CancellationToken cancellationToken = default)
    {
        work.ThrowIfNull();

        LogIfFaulted(RunTask(work, cancellationToken), cancellationToken);
    }

    public void RunSilently(Func<Task> work, CancellationToken cancellationToken = default)
    {
        work.ThrowIfNull();

        LogIfFaulted(RunTask(work, cancellationToken), cancellationToken);
    }

    public void CallSilently(Func<Task> work)
    {
        work.ThrowIfNull();

        // The work is invoked synchronously, so an exception thrown before it returns a task
        // reaches the caller and is not logged.
        LogIfFaulted(work(), CancellationToken.None);
    }

    public Task RunAsync(Action work, CancellationToken cancellationToken = default)
    {
        work.ThrowIfNull();

        return RunTask(work, cancellationToken);
    }

    public Task<TResult> RunAsync<TResult>(Func<TResult> work, CancellationToken cancellationToken = default)
    {
        work.ThrowIfNull();

        return RunTask(work, cancellationToken);
    }

    public Task RunAsync(Func<Task> work, CancellationToken cancellationToken = default)
    {
        work.ThrowIfNull();

        return RunTask(work, cancellationToken);
    }

    public Task<TResult> RunAsync<TResult>(Func<Task<TResult>> work, CancellationToken cancellationToken = default)
    {
        work.ThrowIfNull();

        return RunTask(work, cancellationToken);
    }

    public Task RunOnCurrentContext(Action work, CancellationToken cancellationToken = default)
    {
        work.ThrowIfNull();

        // AttachedToParent makes an enclosing task wait for this one, unless that parent denies
        // child attachment, as Task.Run tasks do. TaskScheduler.Current is the scheduler of the
        // running task, or the default scheduler outside a task.
        return Task.Factory.StartNew(
            work,
            cancellationToken,
            TaskCreationOptions.AttachedToParent,
            TaskScheduler.Current
        );
    }

    public Task DelayAsync(TimeSpan time)
    {
        return Task.Delay(time);
    }

    public Task DelayAsync(TimeSpan time, CancellationToken cancellationToken)
    {
        return Task.Delay(time, cancellationToken);
    }

    private void LogIfFaulted(Task task, CancellationToken cancellationToken)
    {
        // NotOnCanceled skips cancelled tasks. Passing the token also cancels the continuation if
        // the token fires first, and a fault is then not logged.
        task.ContinueWith(
            t => {
                if (t.IsFaulted)
                {
                    // Each exception inside the AggregateException is logged on its own.
                    foreach (Exception inner in t.Exception!.InnerExceptions)
                    {
                        m_logger.LogException(inner);
                    }
                }
            },
            cancellationToken,
            TaskContinuationOptions.NotOnCanceled,
            TaskScheduler.Current
        );
    }

    private static Task RunTask(Action work, CancellationToken cancellationToken)
    {
        // If the token is already cancelled, the work never starts and the returned task is
        // cancelled.
        return Task.Run(work, cancellationToken);
    }

    private static Task<TResult> RunTask<TResult>(Func<TResult> work, CancellationToken cancellationToken)
    {
        return Task.Run(work, cancellationToken);
    }

    private static Task RunTask(Func<Task> work, CancellationToken cancellationToken)
    {
        return Task.Run(work, cancellationToken);
    }

    private static Task<TResult> RunTask<TResult>(Func<Task<TResult>> work, CancellationToken cancellationToken)
    {
        return Task.Run(work, cancellationToken);
    }
}
