/*
 * Builds an outing data provider asynchronously from an outing document, with a useOutingTrack
 * flag that defaults to true.
 */
#region Usings
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.Providers;

public interface IOutingDataProviderAsyncFactory
{
    Task<IOutingDataProvider> CreateAsync(IOuting outing, bool useOutingTrack = true, CancellationToken cancellationToken = default);
}
