/*
 * Maps event sources between the stored form and IEventSource by copying Tag, Id and Type
 * unchanged. Reading goes through the injected factory delegate, writing builds the stored object
 * directly, and both directions reject a null argument with ArgumentNullException.
 */
using System;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public class EventSourceTranslator : IEventSourceTranslator
    { 
        /// <summary>
        /// Delegate called with the tag, id and type to build each IEventSource.
        /// </summary>
        private readonly EventSourceFactory m_eventSourceFactory;

        public EventSourceTranslator(EventSourceFactory eventSourceFactory)
        {
            m_eventSourceFactory = eventSourceFactory ?? throw new ArgumentNullException(nameof(eventSourceFactory));
        }

        public IEventSource TranslateFrom(EventSource internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
            {
                throw new ArgumentNullException(nameof(internalDocumentComponent));
            }

            return  m_eventSourceFactory(internalDocumentComponent.Tag, internalDocumentComponent.Id, internalDocumentComponent.Type);
        }

        public EventSource TranslateTo(IEventSource documentComponent)
        {
            if (documentComponent == null)
            {
                throw new ArgumentNullException(nameof(documentComponent));
            }
            
            return new EventSource()
                   {
                       Tag  = documentComponent.Tag,
                       Id   = documentComponent.Id,
                       Type = documentComponent.Type
                   };
        }
    }
}
