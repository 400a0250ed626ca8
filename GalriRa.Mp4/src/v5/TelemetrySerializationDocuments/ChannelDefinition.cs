/*
 * Serialization shape pairing a channel id with a byte type code.
 */
namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    public class ChannelDefinition
    {
        public ushort ID { get; set; }

        public byte Type { get; set; }
    }
}
