/*
 * Tries to compute and store GPS metrics for an outing, and returns whether it succeeded.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Outing;

public interface IOutingGpsMetricsCalculator
{
    Task<bool> TryCalculateAndPersistAsync(CancellationToken cancellationToken = default);
}
