/*
 * Serialization shape of an event group, an id with a tag.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    [ExcludeFromCodeCoverage]
    public class EventGroup
    {
        public ushort ID { get; set; }

        public string Tag { get; set; }
    }
}
