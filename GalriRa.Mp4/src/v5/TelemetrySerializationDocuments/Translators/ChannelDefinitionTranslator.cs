namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    using System;

    /// <summary>Provides methods for translation of <see cref="IChannelDefinition{T}"/> to and from the serialization document</summary>
    public class ChannelDefinitionTranslator : IChannelDefinitionTranslator
    {
        private readonly Telemetry.ChannelDefinitionFactory m_channelDefinitionsFactory;
        /// <summary>Initializes a new ChannelDefinitionTranslator instance</summary>
        public ChannelDefinitionTranslator(Telemetry.ChannelDefinitionFactory channelDefinitionsFactory) => m_channelDefinitionsFactory = channelDefinitionsFactory ?? throw new ArgumentNullException(nameof(channelDefinitionsFactory));
        /// <summary>Translates an <see cref="IChannelDefinition"/> from its serialization representation</summary>
        /// <param name="serializationDocument">The serialization document to translate from</param>
        /// <returns>The translated <see cref="IChannelDefinition"/></returns>
        public Telemetry.IChannelDefinition TranslateFrom(ChannelDefinition serializationDocument) => serializationDocument == null ? throw new ArgumentNullException(nameof(serializationDocument)) : m_channelDefinitionsFactory.Invoke(serializationDocument.ID, (NumericDataType)serializationDocument.Type);
        /// <summary>Translates <see cref="IChannelDefinition"/> to its serialization representation</summary>
        /// <param name="obj">The object to translate</param>
        /// <returns>The translated serialization document</returns>
        public ChannelDefinition TranslateTo(Telemetry.IChannelDefinition obj) => obj == null ? throw new ArgumentNullException(nameof(obj))
            : new ChannelDefinition
            {
                ID = obj.Id,
                Type = (byte)obj.RawDataType
            };
    }
}
