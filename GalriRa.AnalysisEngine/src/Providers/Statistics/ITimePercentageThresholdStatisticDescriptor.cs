namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Describes the percentage of time that a channel is at and above, or at and below, a threshold.
/// </summary>
public interface ITimePercentageThresholdStatisticDescriptor : ISingleChannelStatisticDescriptor
{
}
