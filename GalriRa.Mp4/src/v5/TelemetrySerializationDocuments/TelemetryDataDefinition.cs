/*
 * Root document deserialized by TelemetryReader: a header, channel decodes given as channel
 * properties, and event groups.
 */
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    public class TelemetryDataDefinition
    {
        public TelemetryDataDefinitionHeader Header { get; set; }

        public IEnumerable<ChannelProperties> ChannelDecodes { get; set; }

        public IEnumerable<EventGroup> EventGroups { get; set; }
    }
}
