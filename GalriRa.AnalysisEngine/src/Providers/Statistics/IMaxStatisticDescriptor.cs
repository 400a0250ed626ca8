namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Describes the maximum value of a channel.
/// </summary>
public interface IMaxStatisticDescriptor : ISingleChannelStatisticDescriptor
{
}
