/*
 * Creates a maximum statistic descriptor for one channel tag.
 */
namespace GalriRa.AnalysisEngine.Providers.Statistics;

public delegate IMaxStatisticDescriptor MaxStatisticDescriptorFactory(string channelTag);
