/*
 * Serialization shape of one bit-field entry: a tag and an unsigned value.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    [ExcludeFromCodeCoverage]
    public class BitFieldEntry
    {
        public string Tag { get; set; }

        public ulong Value { get; set; }
    }
}
