/*
 * A data domain configuration that names a channel tag and a fallback tag.
 */
namespace GalriRa.AnalysisEngine.Providers.Outing;

public interface IChannelDataDomainConfiguration : IDataDomainConfiguration
{
    string Tag { get; }
    string FallbackTag { get; }
}
