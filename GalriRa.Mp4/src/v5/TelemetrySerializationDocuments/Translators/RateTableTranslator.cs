/*
 * Converts rate tables between the serialization document and the telemetry model, passing each
 * rate definition through the rate definition translator. The document's ID maps to the model's
 * Id.
 */
using System;
using System.Linq;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    public class RateTableTranslator : IRateTableTranslator
    {
        private readonly v5.Telemetry.RateTableFactory m_rateTableFactory = null!;
        private readonly IRateDefinitionTranslator m_rateDefinitionTranslator = null!;

        public RateTableTranslator(
            v5.Telemetry.RateTableFactory rateTableFactory,
            IRateDefinitionTranslator rateDefinitionTranslator
            )
        {
            m_rateTableFactory = rateTableFactory ?? throw new ArgumentNullException(nameof(rateTableFactory));
            m_rateDefinitionTranslator = rateDefinitionTranslator ?? throw new ArgumentNullException(nameof(rateDefinitionTranslator));
        }

        public v5.Telemetry.IRateTable TranslateFrom(RateTable serializationDocument)
        {
            if (serializationDocument is null)
            {
                throw new ArgumentNullException(nameof(serializationDocument));
            }

            // ToArray translates every definition before the factory is called, so a failing
            // definition throws here. A null RateDefinitions list becomes an empty array.
            return m_rateTableFactory(
                serializationDocument.ID,
                serializationDocument.RateDefinitions?.Select(e => m_rateDefinitionTranslator.TranslateFrom(e)).ToArray() ?? Array.Empty<v5.Telemetry.IRateDefinition>()
                );
        }

        public RateTable TranslateTo(v5.Telemetry.IRateTable obj)
        {
            if (obj is null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // Definitions keep the order in which the model enumerates them.
            return new RateTable
            {
                ID = obj.Id,
                RateDefinitions = obj.RateDefinitions.Select(e => m_rateDefinitionTranslator.TranslateTo(e)).ToList()
            };
        }
    }
}
