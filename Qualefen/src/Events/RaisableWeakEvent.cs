using System;
using System.Collections;

namespace Qualefen.Events
{
    /// <summary>
    /// A type-safe .NET-like event that can be raised as well as maintains weak references to its subscribers.
    /// </summary>
    public class RaisableWeakEvent<TEventArgs> : IRaisableWeakEvent<TEventArgs>
    {
        private readonly IWeakEventHandlerFactory m_handlerFactory;
        private readonly object m_lock = new object();
        /// <summary>
        /// The array is never changed in place. Each change swaps in a new array under the lock, so
        /// Invoke can go through a snapshot without taking the lock. The field is volatile so
        /// readers see the newest array.
        /// </summary>
        private volatile IWeakEventHandler<TEventArgs>[] m_handlers = Array.Empty<IWeakEventHandler<TEventArgs>>();

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public RaisableWeakEvent(IWeakEventHandlerFactory handlerFactory)
        {
            m_handlerFactory = handlerFactory ?? throw new ArgumentNullException(nameof(handlerFactory));
        }

        /// <summary>
        /// Adds an event handler using a weakly-held reference to the supplied handler target object, which is an instance
        /// of the class expected to have a method that is event compatible with the supplied handler.
        /// </summary>
        public void Add<TTarget>(EventHandler<TEventArgs> handler, TTarget handlerTarget) where TTarget : class
        {
            // The lock keeps two concurrent adds from each copying the same old array and losing
            // one handler.
            lock (m_lock)
            {
                m_handlers = AddToHandlers(m_handlers, m_handlerFactory.Create(handler, handlerTarget));
            }
        }

        /// <summary>
        /// Adds an event handler using the supplied statically defined event handler.
        /// </summary>
        public void Add(EventHandler<TEventArgs> handler)
        {
            lock (m_lock)
            {
                m_handlers = AddToHandlers(m_handlers, m_handlerFactory.Create(handler));
            }
        }

        /// <summary>
        /// Removes all event handlers that match the supplied handler.
        /// </summary>
        public void Remove(EventHandler<TEventArgs> handler)
        {
            // The same check also removes handlers that have already expired, so this tidies up
            // while it works.
            Remove(h => h.MatchesOrExpired(handler));
        }

        /// <summary>
        /// Removes all event handlers whose handler target instance matches the supplied target object.
        /// </summary>
        public void Remove(object handlerTarget)
        {
            Remove(h => h.MatchesOrExpired(handlerTarget));
        }

        /// <summary>
        /// Invokes all event handlers that have not expired.
        /// </summary>
        public void Invoke(object sender, TEventArgs e)
        {
            var shouldPrune = false;

            // Goes through the array that was current when the loop began. Handlers added or
            // removed during the loop do not affect this call.
            foreach (var h in m_handlers)
            {
                var wasInvoked = h.InvokeIfUnexpired(sender, e);

                // A handler that was not invoked is treated as expired, and this triggers a prune
                // after every handler has run.
                shouldPrune |= !wasInvoked;
            }

            // If any of the handlers had expired, remove them from the array
            // of current event handlers to free their memory.
            if (shouldPrune)
            {
                // The prune runs outside the loop and takes the lock, so it may also remove
                // handlers that expired after this call began.
                Remove(h => h.Expired);
            }
        }

        /// <summary>
        /// Builds a new array without the matching handlers. The array stays the same when nothing
        /// matches, so a remove with no matches costs no allocation.
        /// </summary>
        private void Remove(Predicate<IWeakEventHandler<TEventArgs>> matcher)
        {
            // Lock the state while we create a new array containing only the event handlers that should be retained.
            lock (m_lock)
            {
                var oldHandlers = m_handlers;
                var removeeCount = 0;
                BitArray removeeIndexes = null;

                // Filter out the event handlers should be removed from this event.
                for (int i = 0, count = oldHandlers.Length; i < count; i++)
                {
                    if (matcher(oldHandlers[i]))
                    {
                        // The bit array is created only on the first match, so it is non-null
                        // whenever removeeCount is above zero.
                        if (removeeCount == 0)
                        {
                            // Only bother allocating if there are actually to be removees.
                            removeeIndexes = new BitArray(oldHandlers.Length);
                        }

                        ++removeeCount;
                        removeeIndexes.Set(i, true);
                    }
                }

                // Only bother recreating the array if there were event handlers that were to be removed.
                if (removeeCount != 0)
                {
                    m_handlers = PruneHandlers(oldHandlers, removeeCount, removeeIndexes);
                }
            }
        }

        private static IWeakEventHandler<TEventArgs>[] AddToHandlers(IWeakEventHandler<TEventArgs>[] oldHandlers, IWeakEventHandler<TEventArgs> handler)
        {
            // Each add allocates a new array one element longer. New handlers go last, so handlers
            // run in the order they were added.
            var newHandlers = new IWeakEventHandler<TEventArgs>[oldHandlers.Length + 1];

            Array.Copy(oldHandlers, newHandlers, oldHandlers.Length);
            newHandlers[newHandlers.Length - 1] = handler;

            return newHandlers;
        }

        private static IWeakEventHandler<TEventArgs>[] PruneHandlers(IWeakEventHandler<TEventArgs>[] oldHandlers, int removeeCount, BitArray removeeIndexes)
        {
            var newSize = oldHandlers.Length - removeeCount;

            // When every handler is removed, the shared empty array is reused instead of
            // allocating a new one.
            if (newSize == 0)
            {
                // 99% of the time only one event handler will be subscribed.  Might as well avoid some memory allocations.
                return Array.Empty<IWeakEventHandler<TEventArgs>>();
            }
            else
            {
                var newHandlers = new IWeakEventHandler<TEventArgs>[newSize];

                // Fill the new array with event handlers that were not removed and hence should be retained.
                for (int i1 = 0, i2 = 0, count = oldHandlers.Length; i1 < count; i1++)
                {
                    // i2 moves forward only for handlers that are kept, so the order is preserved
                    // and the new array is exactly newSize long.
                    if (!removeeIndexes.Get(i1))
                    {
                        newHandlers[i2++] = oldHandlers[i1];
                    }
                }

                return newHandlers;
            }
        }
    }
}
