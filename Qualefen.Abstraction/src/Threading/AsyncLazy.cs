/*
 * Lazily starts a task the first time its value is needed, and lets callers await the instance
 * directly. Each constructor wraps the factory in Task.Run, so the factory runs on the thread pool
 * rather than on the caller's thread. The thread-safety argument decides whether concurrent first
 * accesses can start the factory more than once. The new Value property hides the base one only to
 * mark it obsolete.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    /// <summary>
    /// Wraps Task[T] instances as Lazy[T].
    /// </summary>
    /// <typeparam name="T">Task result.</typeparam>
    public class AsyncLazy<T> : Lazy<Task<T>>
    {
        /// <inheritdoc/>
        public AsyncLazy(Func<T> valueFactory)
            : base(() => Task.Run(valueFactory))
        {
        }

        /// <inheritdoc/>
        public AsyncLazy(Func<T> valueFactory, bool isThreadSafe)
            : base(() => Task.Run(valueFactory), isThreadSafe)
        {
        }

        /// <inheritdoc/>
        public AsyncLazy(Func<T> valueFactory, LazyThreadSafetyMode mode)
            : base(() => Task.Run(valueFactory), mode)
        {
        }

        /// <inheritdoc/>
        public AsyncLazy(Func<Task<T>> taskFactory)
            : base(() => Task.Run(taskFactory))
        {
        }

        /// <inheritdoc/>
        public AsyncLazy(Func<Task<T>> taskFactory, bool isThreadSafe)
            : base(() => Task.Run(taskFactory), isThreadSafe)
        {
        }
        
        /// <inheritdoc/>
        public AsyncLazy(Func<Task<T>> taskFactory, LazyThreadSafetyMode mode)
            : base(() => Task.Run(taskFactory), mode)
        {
        }

        /// <inheritdoc/>
        public TaskAwaiter<T> GetAwaiter()
        {
            // The first read of Value creates and starts the task; later awaits get the same
            // cached task, even if it faulted.
            return Value.GetAwaiter();
        }

        /// <inheritdoc/>
        public ConfiguredTaskAwaitable<T> ConfigureAwait(bool continueOnCapturedContext)
        {
            // Passing false lets continuations run without returning to the captured context.
            return Value.ConfigureAwait(continueOnCapturedContext);
        }

        /// <summary>
        /// Returns the underlying <see cref="Task"/>.
        /// </summary>
        [
            Obsolete("Prefer awaiting this object directly."),
            ExcludeFromCodeCoverage
        ]
        public new Task<T> Value => base.Value;
    }
}
