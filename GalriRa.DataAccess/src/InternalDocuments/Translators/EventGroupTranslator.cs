/*
 * Maps event groups between the stored form and the IEventGroup model, handing each contained
 * event record to the injected record translator in both directions. Tag, Id and Name are copied
 * unchanged; only the event list needs conversion.
 */
using System;
using System.Linq;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public class EventGroupTranslator : IEventGroupTranslator
    { 
        private readonly EventGroupFactory                                                 m_eventGroupFactory;
        private readonly IDocumentComponentTranslator<EventRecord, IEventRecord> m_eventRecordTranslator;

        public EventGroupTranslator(EventGroupFactory                                                eventGroupFactory,
                                    IDocumentComponentTranslator<EventRecord, IEventRecord> eventRecordTranslator)
        {
            m_eventGroupFactory    = eventGroupFactory    ?? throw new ArgumentNullException(nameof(eventGroupFactory));
            m_eventRecordTranslator = eventRecordTranslator ?? throw new ArgumentNullException(nameof(eventRecordTranslator));
        }

        public IEventGroup TranslateFrom(EventGroup internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
            {
                throw new ArgumentNullException(nameof(internalDocumentComponent));
            }

            // A null stored list becomes an empty sequence. Select is deferred, so the factory
            // receives a query that translates the records again each time it is enumerated, not a
            // finished list.
            return m_eventGroupFactory(internalDocumentComponent.Tag,
                                       internalDocumentComponent.Id,
                                       internalDocumentComponent.Name,
                                       internalDocumentComponent.Events?.Select(e => m_eventRecordTranslator.TranslateFrom(e)) ?? Enumerable.Empty<IEventRecord>());
        }

        public EventGroup TranslateTo(IEventGroup documentComponent)
        {
            if (documentComponent == null)
            {
                throw new ArgumentNullException(nameof(documentComponent));
            }

            // ToList translates every record at once. If Events is null here, Select throws
            // ArgumentNullException.
            return new EventGroup()
                   {
                       Tag    = documentComponent.Tag,
                       Id     = documentComponent.Id,
                       Name   = documentComponent.Name,
                       Events = documentComponent.Events.Select(e => m_eventRecordTranslator.TranslateTo(e)).ToList()
                   };
        }
    }
}
