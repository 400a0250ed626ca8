/*
 * Picks which tag to read for a requested channel in a given outing. The requested tag is tried
 * first, then each alias the channel store lists for it. A candidate counts if the outing's sorted
 * tag index holds it, or if it is a math channel whose inputs all exist in the outing.
 * GetTagOrAlias takes the first such candidate and, by default, stores it in an alias cache keyed
 * by an outing/tag record; Clear empties that cache. When nothing matches, a warning is logged and
 * the requested tag comes back unchanged, so callers always receive a tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.AnalysisEngine.Aliasing.Repositories;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.DataAccess.Documents;
using Qualefen.Caching;
using Qualefen.Extensions;
using Qualefen.Logging;
using JetBrains.Annotations;

namespace GalriRa.AnalysisEngine.Aliasing
{
    public class ChannelTagAliaser : IChannelTagAliaser
    {
        private readonly Lazy<IChannelStore> m_channelStore;
        private readonly Lazy<ILogger> m_logger;

        [NotNull]
        private readonly Lazy<IOutingChannelTagsRepository> m_outingChannelTagsRepository;

        [NotNull]
        private readonly Lazy<IMathChannelStore> m_mathChannelStore;

        /// <summary>
        /// Maps an outing/tag record to the chosen tag. With OutingChannelTagRecord keys, two
        /// different IOuting instances with the same Id share an entry.
        /// </summary>
        private readonly Lazy<IConcurrentEternalCache<IOutingChannelTagRecord, string>> m_aliasCache;

        /// <summary>
        /// Builds the cache key from the outing and the requested tag.
        /// </summary>
        [NotNull]
        private readonly OutingChannelTagRecordFactory m_outingChannelTagRecordFactory;

        public ChannelTagAliaser(
            Lazy<IChannelStore> channelStore,
            Lazy<ILogger> logger,
            Lazy<IOutingChannelTagsRepository> outingChannelTagsRepository,
            Lazy<IMathChannelStore> mathChannelStore,
            Lazy<IConcurrentEternalCache<IOutingChannelTagRecord, string>> aliasCache,
            OutingChannelTagRecordFactory outingChannelTagRecordFactory)
        {
            m_channelStore = channelStore.ThrowIfNull(nameof(channelStore));
            m_logger = logger.ThrowIfNull(nameof(logger));
            m_outingChannelTagsRepository = outingChannelTagsRepository.ThrowIfNull(nameof(outingChannelTagsRepository));
            m_mathChannelStore = mathChannelStore.ThrowIfNull(nameof(mathChannelStore));
            m_aliasCache = aliasCache.ThrowIfNull(nameof(aliasCache));
            m_outingChannelTagRecordFactory = outingChannelTagRecordFactory.ThrowIfNull(nameof(outingChannelTagRecordFactory));
        }

        public string GetTagOrAlias(string desiredTag, IOuting outing, bool useCache = true)
        {
            _ = outing.ThrowIfNull(nameof(outing));
            desiredTag = desiredTag.ThrowIfNullOrWhiteSpace(nameof(desiredTag));

            if (useCache)
            {
                string GetTag()
                {
                    // With two arguments this binds to the private overload, because C# prefers
                    // the candidate that omits no optional parameter. So the cache callback runs
                    // the alias search and does not re-enter this method.
                    return GetTagOrAlias(desiredTag, outing); // this gets called by m_aliasCache if nothing was found
                }

                // The callback runs only when the key is absent. A stored answer is returned
                // without checking the outing's channels again.
                desiredTag = m_aliasCache.Value.GetOrAdd(m_outingChannelTagRecordFactory(outing, desiredTag), GetTag);
            }
            else
            {
                // The uncached path does the full alias search on every call.
                desiredTag = GetTagOrAlias(desiredTag, outing);
            }

            return desiredTag;
        }

        /// <summary>
        /// This is an iterator, so the argument checks and the repository lookup below run when
        /// enumeration starts, not when the method is called.
        /// </summary>
        public IEnumerable<string> GetTagAndAliases(string desiredTag, IOuting outing)
        {
            outing.ThrowIfNull(nameof(outing));
            desiredTag.ThrowIfNullOrWhiteSpace(nameof(desiredTag));

            bool hasResult = false;
            var sortedChannelTags = m_outingChannelTagsRepository.Value.GetFor(outing);

            // The requested tag leads, so it wins over any alias. Example: "A" with aliases "B"
            // and "C" in an outing holding only "C" yields "C".
            var tagAndAliases = new[] { desiredTag }.Concat(m_channelStore.Value.GetAliasesFor(desiredTag));

            foreach (var tag in tagAndAliases.Where(a => HasChannelOrMathChannel(a, sortedChannelTags, outing)))
            {
                hasResult = true;
                yield return tag;
            }

            // This fallback keeps the sequence non-empty, which the First call in the private
            // GetTagOrAlias relies on.
            if (!hasResult)
            {
                m_logger.Value.Log(LogSeverity.Warning, $@"Failed to find {desiredTag} (or an alias) in {nameof(IOuting)} {outing.Id}.", nameof(GetTagAndAliases));
                yield return desiredTag;
            }
        }

        public void Clear()
        {
            m_aliasCache.Value.Clear();
        }

        /// <summary>
        /// First cannot fail here because GetTagAndAliases always yields at least one tag.
        /// </summary>
        [NotNull]
        private string GetTagOrAlias(string desiredTag, IOuting outing) => GetTagAndAliases(desiredTag, outing).First();

        private bool HasChannelOrMathChannel(string tag, ISortedChannelTags channelTags, IOuting outing)
        {
            // Plain channels are checked first; the math store is consulted only on a miss.
            bool result = channelTags.Contains(tag);

            if (!result && m_mathChannelStore.Value.IsDefined(tag))
            {
                // missingInputs is used only to build the warning below.
                result = m_mathChannelStore.Value.ContainsInputs(tag, outing, out var missingInputs);
                if (!result)
                {
                    m_logger.Value.Log(LogSeverity.Warning, tag + " is defined as a math channel, but is invalid because of missing inputs: " + string.Join(", ", missingInputs), nameof(HasChannelOrMathChannel));
                }
            }

            return result;
        }
    }
}
