/*
 * Produces, asynchronously, the outing property identified by Tag from an outing's data provider.
 */
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Outing.Properties;

public interface ICalculatedOutingPropertyFactory
{
    string Tag { get; }

    Task<IOutingProperty> CreateAsync(
        IOutingDataProvider outingDataProvider,
        CancellationToken cancellationToken = default);
}
