namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Describes the minimum value of a channel.
/// </summary>
public interface IMinStatisticDescriptor : ISingleChannelStatisticDescriptor
{
}
