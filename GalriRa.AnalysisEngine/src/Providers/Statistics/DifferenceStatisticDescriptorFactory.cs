/*
 * Creates a difference descriptor for a channel tag. inverse is false unless given.
 */
namespace GalriRa.AnalysisEngine.Providers.Statistics;

public delegate IDifferenceStatisticDescriptor DifferenceStatisticDescriptorFactory(
    string channelTag,
    bool inverse = false);
