/*
 * Serialization shape of one rate: an interval and its channel definitions.
 */
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    public class RateDefinition
    {
        public long Interval { get; set; }

        public IEnumerable<ChannelDefinition> ChannelDefinitions { get; set; }
    }
}
