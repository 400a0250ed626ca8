/*
 * Builds the sorted tag index for one outing.
 */
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Aliasing.Repositories
{
    public delegate ISortedChannelTags SortedChannelTagsFactory(IOuting outing);
}
