/*
 * Immutable description of a bit field: a tag, the entry used by default and the list of possible
 * entries. Each argument is checked before it is stored, and the list is kept as passed rather
 * than copied.
 */
namespace GalriRa.DataAccess.Documents
{
    using System.Collections.Generic;

    using Qualefen.Extensions;

    public class BitField : IBitField
    {
        public BitField(string tag, IBitFieldEntry defaultEntry, IReadOnlyList<IBitFieldEntry> bitFieldEntries)
        {
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            DefaultEntry = defaultEntry.ThrowIfNull(nameof(defaultEntry));
            BitFieldEntries = bitFieldEntries.ThrowIfNull(nameof(bitFieldEntries));
        }

        public string Tag { get; }

        public IBitFieldEntry DefaultEntry { get; }

        public IReadOnlyList<IBitFieldEntry> BitFieldEntries { get; }
    }
}
