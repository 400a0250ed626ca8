/*
 * Creates the data domain configuration for the channel with the given tag.
 */
namespace GalriRa.AnalysisEngine.Providers.Outing;

public delegate IChannelDataDomainConfiguration ChannelDataDomainConfigurationFactory(string channelTag);
