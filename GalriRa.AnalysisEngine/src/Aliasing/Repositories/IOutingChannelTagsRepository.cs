/*
 * Returns the sorted tag index for an outing, and can empty its cache.
 */
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Aliasing.Repositories;

public interface IOutingChannelTagsRepository
{
    ISortedChannelTags GetFor(IOuting outing);

    void Clear();
}
