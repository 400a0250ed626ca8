namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    using System;

    /// <summary>Provides methods for translation of <see cref="IEventGroup{T}"/> to and from the serialization document</summary>
    public class EventGroupTranslator : IEventGroupTranslator
    {
        private readonly Telemetry.EventGroupFactory m_eventGroupFactory;
        /// <summary>Initializes a new EventGroupTranslator instance</summary>
        public EventGroupTranslator(Telemetry.EventGroupFactory eventGroupFactory) => m_eventGroupFactory = eventGroupFactory ?? throw new ArgumentNullException(nameof(eventGroupFactory));
        /// <summary>Translates an <see cref="IEventGroup"/> from its serialization representation</summary>
        /// <param name="serializationDocument">The serialization document to translate from</param>
        /// <returns>The translated <see cref="IEventGroup"/></returns>
        public Telemetry.IEventGroup TranslateFrom(EventGroup serializationDocument) => serializationDocument == null ? throw new ArgumentNullException(nameof(serializationDocument)) : (string.IsNullOrWhiteSpace(serializationDocument.Tag) ? throw new Telemetry.TelemetryDataDefinitionException("Tag must be valid.")
            : m_eventGroupFactory.Invoke(serializationDocument.ID, serializationDocument.Tag));
        /// <summary>Translates <see cref="IEventGroup"/> to its serialization representation</summary>
        /// <param name="obj">The object to translate</param>
        /// <returns>The translated serialization document</returns>
        public EventGroup TranslateTo(Telemetry.IEventGroup obj) => obj == null ? throw new ArgumentNullException(nameof(obj))
            : new EventGroup
            {
                ID = obj.Id,
                Tag = obj.Tag
            };
    }
}
