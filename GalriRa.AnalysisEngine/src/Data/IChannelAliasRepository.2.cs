/*
 * Maps between tags and their aliases in both directions, and accepts new aliases one at a time or
 * in bulk.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace GalriRa.AnalysisEngine.Data
{
    public interface IChannelAliasRepository
    {
        IEnumerable<string> GetAliasesFor(string tag);

        (bool Success, string Tag) TryGetTagFor(string aliasTag);

        void RegisterAlias(string tag, string channelAlias);

        void RegisterAliases(string tag, IEnumerable<string> aliases);
    }
}
