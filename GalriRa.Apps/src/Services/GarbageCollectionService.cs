/*
 * Runs a forced, blocking, full garbage collection when the lifecycle service raises a trim
 * request. Bursts of requests are merged: an interlocked flag lets only one delayed collection be
 * pending at a time, and the flag is cleared once that collection ends, so the next request after
 * that schedules a new one.
 */
using Qualefen.Logging;
using Qualefen.Services;
using Qualefen.Threading;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace GalriRa.Apps.Services
{
    public class GarbageCollectionService : IGarbageCollectionService
    {
        /// <summary>
        /// Requests that arrive during this delay are absorbed by the collection already pending.
        /// </summary>
        private static readonly TimeSpan s_trimCollectionDelay = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// The flag is an int because Interlocked.CompareExchange has no bool overload.
        /// </summary>
        private const int s_false = 0;
        private const int s_true = 1;

        private readonly ILifecycleService m_lifecycleService;
        private readonly Lazy<ITaskRunner> m_taskRunner;
        private readonly Lazy<ILogger> m_logger;

        /// <summary>
        /// Set by CompareExchange in the handler and reset by a plain write from the background
        /// task, so volatile makes that reset visible to later requests.
        /// </summary>
        private volatile int m_trimCollectionPending = s_false;

        public GarbageCollectionService(ILifecycleService lifecycleService, Lazy<ITaskRunner> taskRunner, Lazy<ILogger> logger)
        {
            m_lifecycleService = lifecycleService ?? throw new ArgumentNullException(nameof(lifecycleService));
            m_taskRunner = taskRunner ?? throw new ArgumentNullException(nameof(taskRunner));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));

            m_lifecycleService.TrimRequested.Add<GarbageCollectionService>(m_lifecycleService_TrimRequested, this);
        }

        /// <summary>
        /// CompareExchange stores 1 only when the flag is 0 and returns the prior value, so only
        /// one of several concurrent requests sees 0 and schedules work; for example, three
        /// requests within 250 ms lead to one collection.
        /// </summary>
        private void m_lifecycleService_TrimRequested(object? sender, EventArgs e)
        {
            // If a garbage collection has NOT been set to run we are free to issue one...
            if (System.Threading.Interlocked.CompareExchange(ref m_trimCollectionPending, s_true, s_false) == s_false)
            {
                // Fire and forget the collection work.
                m_taskRunner.Value.RunSilently(async () =>
                {
                    // ConfigureAwait(false) lets the collection run on any thread instead of
                    // returning to the caller's context.
                    await Task.Delay(s_trimCollectionDelay).ConfigureAwait(continueOnCapturedContext: false);
                    m_logger.Value.LogEvent("Memory Trim GC Started");
                    CollectGarbage();
                    // Cleared only after the collection, so requests that come in while it runs
                    // are dropped.
                    m_trimCollectionPending = s_false;
                });
            }
        }

        [ExcludeFromCodeCoverage]
        internal virtual void CollectGarbage() => GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, blocking: true);
    }

    /// <summary>
    /// Collects garbage when the platform asks the app to trim its memory.
    /// </summary>
    public interface IGarbageCollectionService
    {
    }
}
