/*
 * Serialization shape of a rate table: a byte id and its rate definitions.
 */
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    public class RateTable
    {
        public byte ID { get; set; }

        public IEnumerable<RateDefinition> RateDefinitions { get; set; }
    }
}
