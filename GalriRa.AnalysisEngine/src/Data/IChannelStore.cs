using System.Collections.Generic;
using JetBrains.Annotations;

namespace GalriRa.AnalysisEngine.Data
{
    /// <summary>
    /// Metadata lookup with alias fallback, plus alias registration.
    /// </summary>
    public interface IChannelStore
    {
        (bool Success, IChannelMetadata Result) TryGetChannelMetadata(string tag);

        void RegisterAlias(string tag, string alias);

        void RegisterAliases(string tag, IEnumerable<string> aliases);

        IEnumerable<string> GetAliasesFor(string tag);

        /// <summary>
        /// Tags that start with <c>c.c.c.c</c> are considered to be 'common' channels, in that they
        /// are expected to exist across all outings.
        /// </summary>
        bool IsCommonChannel(string tag);
    }
}
