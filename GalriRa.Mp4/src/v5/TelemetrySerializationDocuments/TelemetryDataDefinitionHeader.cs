/*
 * Header of the serialization document, holding the id as text, integer versions, a description
 * and the rate tables.
 */
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    public class TelemetryDataDefinitionHeader
    {
        public string ID { get; set; }

        public int Version { get; set; }

        public int SchemaVersion { get; set; }

        public string Description { get; set; }

        public IEnumerable<RateTable> RateTables { get; set; }
    }
}
