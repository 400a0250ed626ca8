/*
 * Builds the key used for alias cache lookups.
 */
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Aliasing.Repositories
{
    public delegate IOutingChannelTagRecord OutingChannelTagRecordFactory(IOuting outing, string tag);
}
