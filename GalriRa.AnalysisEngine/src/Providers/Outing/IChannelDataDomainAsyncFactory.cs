/*
 * Tries to create a channel data domain for an outing span and configuration. It returns a success
 * flag together with the domain, and isDatum defaults to false.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Outing;

public interface IChannelDataDomainAsyncFactory
{
    Task<(bool success, IChannelDataDomain dataDomain)> TryCreateAsync(
        IOutingDataSpan outingDataSpan,
        IChannelDataDomainConfiguration configuration,
        bool isDatum = false,
        CancellationToken cancellationToken = default);
}
