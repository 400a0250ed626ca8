/*
 * Builds a telemetry data definition model from its serialization document. The header ID is
 * parsed as a Guid, and the integer Version and SchemaVersion become major versions with a minor
 * of 0 (3 becomes 3.0). Rate tables are translated first, and each one is handed a shared raw data
 * type lookup through GetRawDataTypes. Channel decodes are then translated using that lookup and a
 * quantity map that starts empty and is only handed to the channel properties translator. Event
 * groups are translated on their own, and all results go to the factory delegate.
 */
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    public class TelemetryDataDefinitionTranslator : ITelemetryDataDefinitionTranslator
    {
        private readonly TelemetryDataDefinitionFactory m_telemetryDataDefinitionFactory = null!;
        private readonly IRateTableTranslator m_rateTableTranslator = null!;
        private readonly IChannelPropertiesTranslator m_channelPropertiesTranslator = null!;
        private readonly IEventGroupTranslator m_eventGroupTranslator = null!;

        public TelemetryDataDefinitionTranslator(
            TelemetryDataDefinitionFactory telemetryDataDefinitionFactory,
            IRateTableTranslator rateTableTranslator,
            IChannelPropertiesTranslator channelPropertiesTranslator,
            IEventGroupTranslator eventGroupTranslator)
        {
            m_telemetryDataDefinitionFactory = telemetryDataDefinitionFactory.ThrowIfNull(nameof(telemetryDataDefinitionFactory));
            m_rateTableTranslator = rateTableTranslator.ThrowIfNull(nameof(rateTableTranslator));
            m_channelPropertiesTranslator = channelPropertiesTranslator.ThrowIfNull(nameof(channelPropertiesTranslator));
            m_eventGroupTranslator = eventGroupTranslator.ThrowIfNull(nameof(eventGroupTranslator));
        }

        public ITelemetryDataDefinition TranslateFrom(TelemetryDataDefinition serializationDocument)
        {
            serializationDocument.ThrowIfNull(nameof(serializationDocument));

            // Guid.Parse throws FormatException if the ID is not a GUID string.
            var id = Guid.Parse(serializationDocument.Header.ID);
            var version = new Version(serializationDocument.Header.Version, 0);
            var schemaVersion = new Version(serializationDocument.Header.SchemaVersion, 0);
            // Keyed by quantity tag while the channel decodes are translated, then inverted before
            // it is passed to the factory.
            var quantities = new Dictionary<QuantityTag, ushort>();
            // Shared across all rate tables, so a channel decode can resolve types coming from any
            // table.
            var rawDataTypes = new Dictionary<ushort, NumericDataType>();
            var rateTables = new List<IRateTable>();
            var channelProperties = new List<IChannelProperties>();
            var eventGroups = new List<IEventGroup>();

            // This loop must finish before the channel decodes are translated, because they read
            // rawDataTypes.
            foreach (var rateTable in serializationDocument.Header.RateTables)
            {
                var rt = m_rateTableTranslator.TranslateFrom(rateTable);
                rateTables.Add(rt);

                rt.GetRawDataTypes(rawDataTypes);
            }

            foreach (var cp in serializationDocument.ChannelDecodes)
            {
                channelProperties.Add(m_channelPropertiesTranslator.TranslateFrom(cp, rawDataTypes, quantities));
            }

            foreach (var eg in serializationDocument.EventGroups)
            {
                eventGroups.Add(m_eventGroupTranslator.TranslateFrom(eg));
            }

            // The quantity map is inverted to map ushort to tag. Two tags with the same ushort
            // would make ToDictionary throw ArgumentException.
            return m_telemetryDataDefinitionFactory(
                id,
                version,
                schemaVersion,
                serializationDocument.Header.Description,
                quantities.ToDictionary(x => x.Value, x => x.Key),
                rateTables,
                channelProperties,
                eventGroups
                );
        }
    }
}
