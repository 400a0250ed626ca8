namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Describes the difference between the first and last values of a channel.
/// </summary>
public interface IDifferenceStatisticDescriptor : ISingleChannelStatisticDescriptor
{
}
