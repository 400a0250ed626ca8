/*
 * Describes a channel of bit fields with its tag and raw data type, and indexes the given fields
 * by their Tag once at construction.
 */
namespace GalriRa.DataAccess.Documents
{
    using System.Collections.Generic;
    using System.Linq;

    using Qualefen.Data;
    using Qualefen.Extensions;

    public class BitFieldChannel : IBitFieldChannel
    {
        public BitFieldChannel(string tag, DataType rawDataType, IReadOnlyList<IBitField> bitFields)
        {
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            RawDataType = rawDataType;
            // ToDictionary throws ArgumentException if two fields share a tag, so tags must be
            // unique within a channel.
            BitFields = bitFields.ThrowIfNull(nameof(bitFields)).ToDictionary(b => b.Tag, b => b);
        }

        public string Tag { get; }

        public DataType RawDataType { get; }

        public IReadOnlyDictionary<string, IBitField> BitFields { get; }
    }
}
