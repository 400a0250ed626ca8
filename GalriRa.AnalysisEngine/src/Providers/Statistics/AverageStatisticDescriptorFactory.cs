/*
 * Creates an average statistic descriptor for one channel tag.
 */
namespace GalriRa.AnalysisEngine.Providers.Statistics;

public delegate IAverageStatisticDescriptor AverageStatisticDescriptorFactory(string channelTag);
