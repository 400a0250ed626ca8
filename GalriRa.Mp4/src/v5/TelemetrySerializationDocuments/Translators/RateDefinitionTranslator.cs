/*
 * Converts rate definitions between the serialization document and the telemetry model, delegating
 * each channel definition to the channel definition translator. The interval is a tick count in
 * the document and a TimeSpan in the model, so a round trip keeps it exact.
 */
using System;
using System.Linq;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    public class RateDefinitionTranslator : IRateDefinitionTranslator
    {
        private readonly v5.Telemetry.RateDefinitionFactory m_rateDefinitionFactory = null!;
        private readonly IChannelDefinitionTranslator m_channelDefinitionTranslator = null!;

        public RateDefinitionTranslator(
            v5.Telemetry.RateDefinitionFactory rateDefinitionFactory,
            IChannelDefinitionTranslator channelDefinitionTranslator
            )
        {
            m_rateDefinitionFactory = rateDefinitionFactory ?? throw new ArgumentNullException(nameof(rateDefinitionFactory));
            m_channelDefinitionTranslator = channelDefinitionTranslator ?? throw new ArgumentNullException(nameof(channelDefinitionTranslator));
        }

        public v5.Telemetry.IRateDefinition TranslateFrom(RateDefinition serializationDocument)
        {
            if (serializationDocument is null)
            {
                throw new ArgumentNullException(nameof(serializationDocument));
            }

            // A null ChannelDefinitions list becomes an empty sequence. The Select is deferred, so
            // channel translation, and any exception it throws, happens only when the factory
            // enumerates the sequence.
            return m_rateDefinitionFactory(
                new TimeSpan(serializationDocument.Interval),
                serializationDocument.ChannelDefinitions?.Select(e => m_channelDefinitionTranslator.TranslateFrom(e)) ?? Enumerable.Empty<v5.Telemetry.IChannelDefinition>()
                );
        }

        public RateDefinition TranslateTo(v5.Telemetry.IRateDefinition obj)
        {
            if (obj is null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // The document list follows the enumeration order of the model's
            // ChannelDefinitions.Values, and ToList makes the translation run immediately here.
            return new RateDefinition
            {
                Interval = obj.Interval.Ticks,
                ChannelDefinitions = obj.ChannelDefinitions.Values.Select(e => m_channelDefinitionTranslator.TranslateTo(e)).ToList()
            };
        }
    }
}
