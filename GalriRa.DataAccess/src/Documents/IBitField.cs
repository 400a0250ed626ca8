using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines a field within a bit field channel.
    /// </summary>
    public interface IBitField
    {
        /// <summary>
        /// Gets the tag.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Gets the default entry.
        /// </summary>
        IBitFieldEntry DefaultEntry { get; }

        /// <summary>
        /// Gets the entries.
        /// </summary>
        IReadOnlyList<IBitFieldEntry> BitFieldEntries { get; }
    }
}
