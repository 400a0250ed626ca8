/*
 * Resolves the datum channel data provider for a tag asynchronously. Cancellation is optional.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum;

public interface IDatumChannelDataProviderRepository
{
    Task<IDatumChannelDataProvider> GetAsync(string tag, CancellationToken cancellationToken = default);
}
