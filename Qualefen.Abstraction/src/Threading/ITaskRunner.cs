/*
 * Runs work as tasks. The RunAsync overloads cover synchronous and asynchronous delegates with or
 * without a result, all with optional cancellation. RunOnCurrentContext returns a task for an
 * action, and DelayAsync waits for a time span.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public interface ITaskRunner
    {
        /// <summary>
        /// RunSilently and CallSilently return void, so callers get no task to await or observe.
        /// </summary>
        void RunSilently( Action work, CancellationToken cancellationToken = default );
        void RunSilently( Func<Task> work, CancellationToken cancellationToken = default );

        void CallSilently( Func<Task> work );

        Task RunAsync( Action work, CancellationToken cancellationToken = default );
        Task<TResult> RunAsync<TResult>( Func<TResult> work, CancellationToken cancellationToken = default );

        Task RunAsync( Func<Task> work, CancellationToken cancellationToken = default );
        Task<TResult> RunAsync<TResult>( Func<Task<TResult>> work, CancellationToken cancellationToken = default );

        Task RunOnCurrentContext( Action work, CancellationToken cancellationToken = default );

        Task DelayAsync( TimeSpan time );
        Task DelayAsync( TimeSpan time, CancellationToken cancellationToken );
    }
}
