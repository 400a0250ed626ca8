/*
 * Creates a minimum statistic descriptor for one channel tag.
 */
namespace GalriRa.AnalysisEngine.Providers.Statistics;

public delegate IMinStatisticDescriptor MinStatisticDescriptorFactory(string channelTag);
