namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Describes the time-weighted average of a channel.
/// </summary>
public interface IAverageStatisticDescriptor : ISingleChannelStatisticDescriptor
{
}
