using System.Collections.Generic;
using Qualefen.Data;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines a channel made up of bit fields.
    /// </summary>
    public interface IBitFieldChannel
    {
        /// <summary>
        /// Gets the tag.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Gets the raw data type.
        /// </summary>
        DataType RawDataType { get; }

        /// <summary>
        /// Gets the bit fields keyed by tag.
        /// </summary>
        IReadOnlyDictionary<string, IBitField> BitFields { get; }
    }
}
