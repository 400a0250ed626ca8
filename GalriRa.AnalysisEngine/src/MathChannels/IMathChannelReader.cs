/*
 * Reads a math channel into periodic blocks, taking providers from the supplied repository cache.
 */
using GalriRa.AnalysisEngine.Providers.Channels.Blocks;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace GalriRa.AnalysisEngine.MathChannels;

public interface IMathChannelReader
{
    ValueTask<IEnumerable<IPeriodicMathChannelBlock>> ReadAsync(IMathChannel mathChannel, IChannelBlockDataProviderRepositoryCache providerRepositoryCache, CancellationToken cancellationToken = default);
}
