/*
 * Provides the events of one stored event group. The event list is built on first request by
 * passing each record of the group and the group's tag to the event factory. The list is cached
 * behind a weak reference, so the garbage collector can free it and a later call rebuilds it. The
 * base class's binary searches assume the group's records are already in time order; no sorting
 * happens here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Events
{
    public class FileEventsProvider : EventsProviderBase, IFileEventsProvider
    {
        private readonly IEventGroup m_group;
        private readonly EventFactory m_eventFactory;
        private readonly WeakReference<List<IEvent>> m_events;

        /// <exception cref="ArgumentNullException"><paramref name="group" /> is <see langword="null"/>.</exception>
        public FileEventsProvider(IEventGroup group, EventFactory eventFactory)
            : this(group, eventFactory, o => new WeakReference<List<IEvent>>(o))
        {
        }

        /// <exception cref="ArgumentNullException"><paramref name="group" /> is <see langword="null"/>.</exception>
        internal FileEventsProvider(IEventGroup group, EventFactory eventFactory,
                                    Func<List<IEvent>, WeakReference<List<IEvent>>> weakReferenceFactory)
        {
            m_group = group ?? throw new ArgumentNullException(nameof(group));
            m_eventFactory = eventFactory ?? throw new ArgumentNullException(nameof(eventFactory));
            // The weak reference starts with no target, so the first request always builds the
            // list.
            m_events = weakReferenceFactory(default);
        }

        /// <inheritdoc />
        /// <remarks><see cref="FileEventsProvider"/> is considered immutable - the event will never be raised.</remarks>
        public override event EventHandler Invalidated
        {
            // The accessors discard handlers because this provider never signals invalidation.
            add {}
            remove {}
        }

        /// <inheritdoc />
        public override string Name => m_group.Name;

        /// <inheritdoc />
        protected override ValueTask<IReadOnlyList<IEvent>> GetEventsInternalAsync(CancellationToken cancellationToken)
        {
            if (!m_events.TryGetTarget(out List<IEvent> events))
            {
                lock (m_events)
                {
                    // The second check, made under the lock, stops concurrent callers from each
                    // building the list. The local variable keeps the list strongly referenced
                    // while it is returned.
                    if (!m_events.TryGetTarget(out events))
                    {
                        events = new List<IEvent>(m_group.Events.Count);
                        events.AddRange(m_group.Events.Select(evt => m_eventFactory(evt, m_group.Tag)));
                        m_events.SetTarget(events);
                    }
                }
            }

            return new ValueTask<IReadOnlyList<IEvent>>(events);
        }
    }
}
