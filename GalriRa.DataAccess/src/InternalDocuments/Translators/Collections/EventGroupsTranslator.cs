/*
 * Translates between the stored list of event groups and the document's event-group collection by
 * nesting three translators: event group over event record over event source. Reading builds a
 * fresh chain on each call, and its event-source layer is a pooling translator with a new cache.
 * Writing reuses one lazily built chain that uses the plain event-source translator. Duplicate
 * tags found while reading are logged as warnings.
 */
namespace GalriRa.DataAccess.InternalDocuments.Translators.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalriRa.DataAccess.Documents.Collections;
    using GalriRa.Persistence.InternalDocuments.Translators;
    using Qualefen.Caching;
    using Qualefen.Logging;

    public class EventGroupsTranslator : IEventGroupsTranslator
    {
        private readonly Func<IDocumentComponentTranslator<EventRecord, Documents.IEventRecord>, IEventGroupTranslator> m_eventGroupTranslatorFactory;
        private readonly Func<IDocumentComponentTranslator<EventSource, Documents.IEventSource>, IEventRecordTranslator> m_eventRecordTranslatorFactory;
        private readonly PoolingDocumentComponentTranslatorFactory<EventSource, Documents.IEventSource> m_poolingEventSourceTranslatorFactory;
        private readonly IEventSourceTranslator m_eventSourceTranslator;
        /// <summary>
        /// Called once per TranslateFrom, so each read gets its own cache and nothing pooled
        /// carries over between calls.
        /// </summary>
        private readonly Func<IEternalCache<EventSource, Documents.IEventSource>> m_poolingEventSourceTranslatorPoolFactory;
        private readonly Func<IEventGroups> m_eventGroupsFactory;
        /// <summary>
        /// Created on the first TranslateTo and shared by later calls; Lazy's default mode makes
        /// that creation thread-safe.
        /// </summary>
        private readonly Lazy<IEventGroupTranslator> m_eventGroupToTranslator;
        /// <summary>
        /// The logger is resolved only when the first duplicate warning is written.
        /// </summary>
        private readonly Lazy<ILogger> m_logger;

        public EventGroupsTranslator(
            Func<IDocumentComponentTranslator<EventRecord, Documents.IEventRecord>, IEventGroupTranslator> eventGroupTranslatorFactory,
            Func<IDocumentComponentTranslator<EventSource, Documents.IEventSource>, IEventRecordTranslator> eventRecordTranslatorFactory,
            PoolingDocumentComponentTranslatorFactory<EventSource, Documents.IEventSource> poolingEventSourceTranslatorFactory,
            IEventSourceTranslator eventSourceTranslator,
            Func<IEternalCache<EventSource, Documents.IEventSource>> poolingEventSourceTranslatorPoolFactory,
            Func<IEventGroups> eventGroupsFactory,
            Lazy<ILogger> logger)
        {
            m_eventGroupTranslatorFactory = eventGroupTranslatorFactory ?? throw new ArgumentNullException(nameof(eventGroupTranslatorFactory));
            m_eventRecordTranslatorFactory = eventRecordTranslatorFactory ?? throw new ArgumentNullException(nameof(eventRecordTranslatorFactory));
            m_poolingEventSourceTranslatorFactory = poolingEventSourceTranslatorFactory ?? throw new ArgumentNullException(nameof(poolingEventSourceTranslatorFactory));
            m_eventSourceTranslator = eventSourceTranslator ?? throw new ArgumentNullException(nameof(eventSourceTranslator));
            m_poolingEventSourceTranslatorPoolFactory = poolingEventSourceTranslatorPoolFactory ?? throw new ArgumentNullException(nameof(poolingEventSourceTranslatorPoolFactory));
            m_eventGroupsFactory = eventGroupsFactory ?? throw new ArgumentNullException(nameof(eventGroupsFactory));
            m_eventGroupToTranslator = new(() => m_eventGroupTranslatorFactory(m_eventRecordTranslatorFactory(m_eventSourceTranslator)));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public IEventGroups TranslateFrom(List<EventGroup> internalDocumentComponent)
        {
            var eventGroups = m_eventGroupsFactory();

            // Null or empty input returns the empty collection from the factory without building
            // any translator.
            if(internalDocumentComponent != null &&
               internalDocumentComponent.Count > 0)
            {
                var eventGroupTranslator = CreateEventGroupFromTranslator();

                // Select is lazy, so each group is translated just before its TryAdd.
                foreach(var eventGroup in internalDocumentComponent.Select(e => eventGroupTranslator.TranslateFrom(e)))
                {
                    // A false result from TryAdd is reported as a duplicate tag and the loop moves
                    // on; no exception is raised.
                    if(!eventGroups.TryAdd(eventGroup))
                    {
                        m_logger.Value.Log(LogSeverity.Warning, $"Tried to add duplicate {nameof(Documents.IEventGroup)} with tag '{eventGroup.Tag}'.");
                    }
                }
            }

            return eventGroups;
        }

        public List<EventGroup> TranslateTo(IEventGroups documentComponent)
        {
            if(documentComponent == null)
            {
                throw new ArgumentNullException(nameof(documentComponent));
            }

            // Unlike TranslateFrom, a null collection here throws. The result holds one translated
            // group per value, in the collection's enumeration order.
            return documentComponent.Values.Select(g => m_eventGroupToTranslator.Value.TranslateTo(g)).ToList();
        }

        /// <summary>
        /// Builds the read chain from the inside out: a pooling source translator wrapping
        /// m_eventSourceTranslator with a new cache, then the record translator, then the group
        /// translator.
        /// </summary>
        private IEventGroupTranslator CreateEventGroupFromTranslator() => m_eventGroupTranslatorFactory(m_eventRecordTranslatorFactory(m_poolingEventSourceTranslatorFactory(m_eventSourceTranslator, m_poolingEventSourceTranslatorPoolFactory())));
    }
}
