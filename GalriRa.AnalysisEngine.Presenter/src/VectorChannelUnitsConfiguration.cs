/*
 * Builds up the channels of one vector channel for one outing, each with a unit, in two maps: raw
 * channel tag to unit and aliased channel tag to unit. Channels are added one at a time through
 * AddChannel, which resolves each tag's alias for the outing and skips any tag whose alias is
 * already present. Equality compares the vector channel tag ordinally and the raw tag-to-unit map
 * entry by entry. The hash uses only the vector channel tag and the channel count, so {x: m} and
 * {y: m} on the same vector tag share a hash yet compare unequal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter
{
    /// <inheritdoc cref="IVectorChannelUnitsConfiguration" />
    public class VectorChannelUnitsConfiguration : IVectorChannelUnitsConfiguration
    {
        private readonly IOuting                          m_outing;
        private readonly IChannelTagAliaser               m_channelTagAliaser;
        /// <summary>
        /// Raw tags as callers supplied them; only these take part in equality.
        /// </summary>
        private readonly Dictionary<string, UnitTag> m_channelTagsWithUnitTags = new Dictionary<string, UnitTag>();
        /// <summary>
        /// Aliased tags; this map is also the key AddChannel checks for duplicates.
        /// </summary>
        private readonly Dictionary<string, UnitTag> m_aliasedChannelTagsWithUnitTags = new Dictionary<string, UnitTag>();

        /// <summary>
        /// Initializes an empty <see cref="VectorChannelUnitsConfiguration" />.
        /// </summary>
        /// <param name="vectorChannelTag">The vector channel tag being configured.</param>
        public VectorChannelUnitsConfiguration(string vectorChannelTag, IOuting outing, IChannelTagAliaser channelTagAliaser)
        {
            VectorChannelTag     = vectorChannelTag.ThrowIfNullOrWhiteSpace(nameof(vectorChannelTag));
            m_outing             = outing             ?? throw new ArgumentNullException(nameof(outing));
            m_channelTagAliaser     = channelTagAliaser     ?? throw new ArgumentNullException(nameof(channelTagAliaser));
        }

        /// <inheritdoc cref="IVectorChannelUnitsConfiguration.VectorChannelTag" />
        public string VectorChannelTag { get; }

        /// <inheritdoc cref="IVectorChannelUnitsConfiguration.ChannelTagsWithUnitTags" />
        public IReadOnlyDictionary<string, UnitTag> ChannelTagsWithUnitTags => m_channelTagsWithUnitTags;
        /// <inheritdoc cref="IVectorChannelUnitsConfiguration.ChannelTags" />
        public IEnumerable<string> ChannelTags => m_channelTagsWithUnitTags.Keys;

        /// <inheritdoc cref="IVectorChannelUnitsConfiguration.AliasedChannelTagsWithUnitTags" />
        public IReadOnlyDictionary<string, UnitTag> AliasedChannelTagsWithUnitTags => m_aliasedChannelTagsWithUnitTags;
        /// <inheritdoc cref="IVectorChannelUnitsConfiguration.AliasedChannelTags" />
        public IEnumerable<string> AliasedChannelTags => m_aliasedChannelTagsWithUnitTags.Keys;

        /// <inheritdoc cref="IVectorChannelUnitsConfiguration.AddChannel" />
        public void AddChannel(string tag, UnitTag? unitTag = default)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            // Duplicates are judged by alias, not by raw tag. If two raw tags map to the same
            // alias for this outing, only the first is added, and the second call leaves both maps
            // and the first unit unchanged.
            var aliasedTag = m_channelTagAliaser.GetTagOrAlias(tag, m_outing);
            if (!m_aliasedChannelTagsWithUnitTags.ContainsKey(aliasedTag))
            {
                // A missing unit is stored as UnitTags.None, so equality treats AddChannel(tag)
                // and AddChannel(tag, UnitTags.None) alike.
                var unit = unitTag ?? UnitTags.None;
                m_aliasedChannelTagsWithUnitTags.Add(aliasedTag, unit);
                m_channelTagsWithUnitTags.Add(tag, unit);
            }
        }
        /// <inheritdoc cref="IEquatable{T}.Equals(T)"/>
        public bool Equals(IVectorChannelUnitsConfiguration? other) => Equals(other as object);

        /// <inheritdoc cref="object.Equals(object?)"/>
        public override bool Equals(object? obj) =>
            obj is IVectorChannelUnitsConfiguration c &&
            VectorChannelTag.Equals(c.VectorChannelTag, StringComparison.Ordinal) &&
            ChannelTagsWithUnitTags.Count == c.ChannelTagsWithUnitTags.Count &&
            ChannelTagsWithUnitTags.All(kv =>
                c.ChannelTagsWithUnitTags.TryGetValue(kv.Key, out var unit) && object.Equals(kv.Value, unit));

        /// <inheritdoc />
        public override int GetHashCode() =>
            VectorChannelTag.GetHashCode(StringComparison.Ordinal) ^
            ChannelTagsWithUnitTags.Count;
    }
}
