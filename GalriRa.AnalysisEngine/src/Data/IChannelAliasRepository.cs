namespace GalriRa.AnalysisEngine.Data
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a mechanism for resolving channel aliases to well known tags.
    /// </summary>
    public interface IChannelAliasRepository
    {
        /// <summary>
        /// Retrieves all of the alias' known for a specified tag.
        /// </summary>
        /// <param name="tag">The tag to find the aliases for.</param>
        /// <returns>An enumeration of aliases for the specified tag.</returns>
        IEnumerable<string> GetAliasesFor(string tag);

        /// <summary>
        /// Attempts to retrieve the known tag for the specified alias.
        /// </summary>
        /// <param name="aliasTag">The alias tag.</param>
        /// <returns>
        /// A <see cref="ValueTuple{T0, T1}"/> where the item 1 contains a boolean which determines if the tag was
        /// found and a string containing the well known tag for the alias or <c>null</c> if not found.
        /// </returns>
        (bool success, string result) TryGetTagFor(string aliasTag);

        /// <summary>
        /// Registers a channel alias to a known tag.
        /// </summary>
        /// <param name="tag">The target tag.</param>
        /// <param name="channelAlias">The alias.</param>
        void RegisterAlias(string tag, string channelAlias);

        /// <summary>
        /// Registers a channel alias to a known tag.
        /// </summary>
        /// <param name="tag">The target tag.</param>
        /// <param name="aliases">The enumeration of aliases.</param>
        void RegisterAliases(string tag, IEnumerable<string> aliases);
    }
}
