/*
 * Snapshot of an outing's channel tags, copied and sorted once at construction so each lookup is a
 * binary search. Channels added to the outing later are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qualefen.Extensions;
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Aliasing.Repositories
{
    public class SortedChannelTags : ISortedChannelTags
    {
        [NotNull]
        private readonly List<string> m_tags;

        public SortedChannelTags(IOuting outing)
        {
            if (outing is null)
            {
                throw new ArgumentNullException(nameof(outing));
            }

            m_tags = outing.Channels.Values.Select(c => c.Tag).ToList();
            m_tags.Sort();
        }

        public bool Contains(string tag)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            // Sort and BinarySearch both use the default string comparer, so they agree; a
            // non-negative index means the tag was found.
            return m_tags.BinarySearch(tag) >= 0;
        }
    }
}
