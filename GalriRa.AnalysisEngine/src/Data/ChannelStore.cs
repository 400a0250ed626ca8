/*
 * Front for the channel metadata and alias repositories. A metadata lookup tries the tag directly,
 * then maps it through the alias repository to a tag and tries once more. Alias registration and
 * listing pass straight through to the alias repository. Common-channel detection is a
 * case-sensitive prefix test.
 */
using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Documents;
using Qualefen.Extensions;
using JetBrains.Annotations;
using GalriRa.Tags;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Data
{
    public class ChannelStore : IChannelStore
    {
        /// <summary>
        /// Matched ordinally against the start of a tag.
        /// </summary>
        private const string s_commonPrefix = "com.qualefen.channel.common.";

        /// <summary>
        /// Lazy, so neither repository is resolved until it is first used.
        /// </summary>
        private readonly Lazy<IChannelMetadataRepository> m_channelMetadataRepository;
        private readonly Lazy<IChannelAliasRepository> m_channelAliasRepository;

        public ChannelStore(Lazy<IChannelMetadataRepository> channelMetadataRepository, Lazy<IChannelAliasRepository> channelAliasRepository)
        {
            m_channelMetadataRepository = channelMetadataRepository.ThrowIfNull(nameof(channelMetadataRepository));
            m_channelAliasRepository = channelAliasRepository.ThrowIfNull(nameof(channelAliasRepository));
        }

        public (bool Success, IChannelMetadata Result) TryGetChannelMetadata(string tag)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            (bool success, IChannelMetadata result) = m_channelMetadataRepository.Value.TryGet(tag);
            if (success)
            {
                return (success, result);
            }

            (bool aliasSuccess, string aliasTag) = m_channelAliasRepository.Value.TryGetTagFor(tag);
            if (aliasSuccess)
            {
                // Only one alias hop is taken, and this second lookup's result is returned as-is,
                // so it may still fail. Example: "X" is missing and the alias repository maps "X"
                // to "Y", so the answer is TryGet("Y").
                return m_channelMetadataRepository.Value.TryGet(aliasTag)!;
            }

            // Neither the direct lookup nor the alias lookup matched.
            return (Success: false, Result: null);
        }

        public void RegisterAlias(string tag, string alias)
        {
            m_channelAliasRepository.Value.RegisterAlias(tag, alias);
        }

        public void RegisterAliases(string tag, IEnumerable<string> aliases)
        {
            m_channelAliasRepository.Value.RegisterAliases(tag, aliases);
        }

        public IEnumerable<string> GetAliasesFor(string tag)
        {
            return m_channelAliasRepository.Value.GetAliasesFor(tag);
        }

        public bool IsCommonChannel(string tag)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            return tag.StartsWith(s_commonPrefix, StringComparison.Ordinal);
        }
    }
}
