/*
 * Caches the event list produced by an asynchronous calculation and drops it whenever any supplied
 * invalidator fires. Readers take a lock-free path while a list is stored; otherwise they
 * serialise on a semaphore so one calculation runs at a time. A version counter, bumped on each
 * invalidation, lets a calculation that overlapped an invalidation avoid keeping its stale result.
 * Dispose detaches the handlers the constructor attaches.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Events
{
    public class MathEventsProvider : EventsProviderBase, IMathEventsProvider
    {
        private readonly Func<CancellationToken, Task<IEnumerable<IEvent>>> m_calculation;
        /// <summary>
        /// Created once from the factory in the constructor and kept for the provider's lifetime.
        /// </summary>
        private readonly ISemaphoreSlim m_eventsLock;
        /// <summary>
        /// Volatile so the unlocked read in GetEventsInternalAsync sees the latest stored list or
        /// the null written by an invalidation.
        /// </summary>
        private volatile IReadOnlyList<IEvent> m_events;
        private int m_version;

        public MathEventsProvider(string name
                                , Func<CancellationToken, Task<IEnumerable<IEvent>>> calculation
                                , IEnumerable<IInvalidatable> calculationInvalidators
                                , Func<ISemaphoreSlim> semaphoreFactory)
        {
            Name = name;

            m_calculation            = calculation            ?? throw new ArgumentNullException(nameof(calculation));
            CalculationInvalidators = calculationInvalidators ?? throw new ArgumentNullException(nameof(calculationInvalidators));

            m_eventsLock = (semaphoreFactory ?? throw new ArgumentNullException(nameof(semaphoreFactory))).Invoke();

            foreach (var c_invalidator in CalculationInvalidators)
            {
                c_invalidator.Invalidated += m_calculationInvalidators_element_Invalidated;
            }
        }

        public void Dispose()
        {

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing stops the invalidators from clearing this cache and raising its
                // event, and drops their references to this provider's handler.
                foreach (var c_invalidator in CalculationInvalidators)
                {
                    c_invalidator.Invalidated -= m_calculationInvalidators_element_Invalidated;
                }
            }
        }

        public override event EventHandler Invalidated;
        public override string             Name { get; }

        public IEnumerable<IInvalidatable> CalculationInvalidators { get; }

        protected override async ValueTask<IReadOnlyList<IEvent>> GetEventsInternalAsync(CancellationToken cancellationToken)
        {
            var c_cachedEvents = m_events;
            if (c_cachedEvents is null)
            {
                // Calculate
                using (await m_eventsLock.EnterAsync(cancellationToken).ConfigureAwait(false))
                {
                    // Another caller may have filled the cache while this one waited for the
                    // semaphore.
                    c_cachedEvents = m_events;
                    if (c_cachedEvents is null)
                    {
                        // An invalidation during this await makes the result stale, so the stored
                        // list is cleared again when the version changed meanwhile.
                        var c_version = Volatile.Read(ref m_version);
                        var c_events = await m_calculation(cancellationToken).ConfigureAwait(false);
                        c_cachedEvents = m_events = c_events.AsReadOnlyList();
                        // A compare-exchange with identical values changes nothing and acts as an
                        // atomic read of the current version. The caller still receives the list
                        // it computed even when the stored copy is cleared here.
                        if (System.Threading.Interlocked.CompareExchange(ref m_version, c_version, c_version) != c_version)
                        {
                            m_events = null;
                        }
                    }
                }
            }

            return c_cachedEvents;
        }

        private void m_calculationInvalidators_element_Invalidated(object sender, EventArgs e)
        {
            // Incremented before the cache is cleared, so a calculation already in flight sees a
            // changed version when it finishes and drops its stored list.
            System.Threading.Interlocked.Increment(ref m_version);
            m_events = null;

            Invalidated?.Invoke(this, EventArgs.Empty);
        }
    }
}
