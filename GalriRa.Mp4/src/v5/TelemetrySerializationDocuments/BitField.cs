/*
 * Serialization shape of one bit field: a tag, a mask, a default entry and a list of entries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments
{
    [ExcludeFromCodeCoverage]
    public class BitField
    {
        public string Tag { get; set; }

        public ulong Mask { get; set; }

        public BitFieldEntry Default { get; set; }

        public IEnumerable<BitFieldEntry> Entries { get; set; }
    }
}
