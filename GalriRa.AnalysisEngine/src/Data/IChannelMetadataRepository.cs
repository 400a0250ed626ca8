/*
 * Looks up metadata by tag, returning a success flag.
 */
using JetBrains.Annotations;

namespace GalriRa.AnalysisEngine.Data
{
    public interface IChannelMetadataRepository
    {
        (bool Success, IChannelMetadata Metadata) TryGet(string tag);
    }
}
