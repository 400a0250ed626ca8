/*
 * Supplies the sorted tag index for an outing. For local outings, the index is stored in a cache
 * keyed by outing Id, and the injected factory builds it only when no entry is found. For all
 * other outings, a fresh index is built on every call. Clear empties only that cache and does not
 * touch indexes already handed out.
 */
using System;
using Qualefen.Extensions;
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;
using Qualefen.Caching;

namespace GalriRa.AnalysisEngine.Aliasing.Repositories;

public class OutingChannelTagsRepository : IOutingChannelTagsRepository
{
    private readonly SortedChannelTagsFactory m_sortedChannelTagsFactory;

    /// <summary>
    /// Keyed by outing Id, so two IOuting objects with the same Id share one index.
    /// </summary>
    private readonly Lazy<IConcurrentWeakReferenceCache<Guid, ISortedChannelTags>> m_outingChannelTagsCache;

    public OutingChannelTagsRepository(SortedChannelTagsFactory sortedChannelTagsFactory, Lazy<IConcurrentWeakReferenceCache<Guid, ISortedChannelTags>> outingChannelTagsCache)
    {
        m_sortedChannelTagsFactory = sortedChannelTagsFactory.ThrowIfNull(nameof(sortedChannelTagsFactory));
        m_outingChannelTagsCache = outingChannelTagsCache.ThrowIfNull(nameof(outingChannelTagsCache));
    }


    public ISortedChannelTags GetFor(IOuting outing)
    {
        outing.ThrowIfNull(nameof(outing));

        var isLocalOuting = outing.IsLocal;
        if (isLocalOuting)
        {
            // local outings are cached by their id.
            m_outingChannelTagsCache.Value.TryAddOrGetValue(outing.Id, () => m_sortedChannelTagsFactory(outing), out var result);
            // The index comes from the out parameter; the flag that TryAddOrGetValue returns is
            // not used.
            return result;
        }

        // else build each time.
        return m_sortedChannelTagsFactory(outing);
    }


    public void Clear()
    {
        m_outingChannelTagsCache.Value.Clear();
    }
}
