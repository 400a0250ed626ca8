/*
 * Describes a vector channel by its tag and the component channels it groups, each paired with a
 * unit tag, in both plain and aliased forms.
 */
using System;
using System.Collections.Generic;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IVectorChannelUnitsConfiguration : IEquatable<IVectorChannelUnitsConfiguration>
    {
        String VectorChannelTag { get; }
        IReadOnlyDictionary<String, UnitTag> ChannelTagsWithUnitTags { get; }
        IReadOnlyDictionary<String, UnitTag> AliasedChannelTagsWithUnitTags { get; }
        IEnumerable<String> ChannelTags { get; }
        IEnumerable<String> AliasedChannelTags { get; }

        /// <summary>
        /// Mutates the configuration in place; unitTag is optional and defaults to null.
        /// </summary>
        void AddChannel(String tag, UnitTag? unitTag = default);
    }
}
