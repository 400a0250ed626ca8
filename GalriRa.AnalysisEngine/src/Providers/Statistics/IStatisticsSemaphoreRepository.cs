using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Serialises the statistic calculations of each channel, keyed by the channel tag.
/// </summary>
public interface IStatisticsSemaphoreRepository : ISemaphoreRepository<string>
{
}
