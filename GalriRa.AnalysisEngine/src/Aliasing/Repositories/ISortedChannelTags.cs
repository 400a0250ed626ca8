/*
 * Membership test over an outing's channel tags.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Aliasing.Repositories
{
    public interface ISortedChannelTags
    {
        bool Contains(string tag);
    }
}
