/*
 * Maps single event records between the stored form and IEventRecord, passing the nested source
 * through the injected source translator. The timestamp is stored as a tick count and rebuilt as a
 * TimeSpan, and the two list fields are written as arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public class EventRecordTranslator : IEventRecordTranslator
    { 
        private readonly IDocumentComponentTranslator<EventSource, IEventSource> m_eventSourceTranslator;

        public EventRecordTranslator(IDocumentComponentTranslator<EventSource, IEventSource> eventSourceTranslator)
        {
            m_eventSourceTranslator = eventSourceTranslator ?? throw new ArgumentNullException(nameof(eventSourceTranslator));
        }

        public IEventRecord TranslateFrom(EventRecord internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
            {
                throw new ArgumentNullException(nameof(internalDocumentComponent));
            }

            // Ticks become the relative timestamp, so 600000000 stored ticks read back as one
            // minute. Information and Data are handed over as stored.
            return new Documents.EventRecord(m_eventSourceTranslator.TranslateFrom(internalDocumentComponent.Source),
                                             internalDocumentComponent.Severity,
                                             TimeSpan.FromTicks(internalDocumentComponent.Ticks),
                                             internalDocumentComponent.Priority,
                                             internalDocumentComponent.Message,
                                             internalDocumentComponent.Information,
                                             internalDocumentComponent.Data);
        }

        public EventRecord TranslateTo(IEventRecord documentComponent)
        {
            if (documentComponent == null)
            {
                throw new ArgumentNullException(nameof(documentComponent));
            }

            return new EventRecord()
                   {
                       Source      = m_eventSourceTranslator.TranslateTo(documentComponent.Source),
                       Severity    = documentComponent.Severity,
                       Ticks       = documentComponent.Timestamp.Ticks,
                       Priority    = documentComponent.Priority,
                       Message     = documentComponent.Message,
                       Information = AsArray(documentComponent.Information),
                       Data        = AsArray(documentComponent.Data)
                   };
        }

        /// <summary>
        /// An array comes back as the same instance without copying, and null stays null. Any other
        /// list, for example a List of three items, is copied into a new three-element array.
        /// </summary>
        private static T[] AsArray<T>(IReadOnlyList<T> source) => source as T[] ?? source?.ToArray();
    }
}
