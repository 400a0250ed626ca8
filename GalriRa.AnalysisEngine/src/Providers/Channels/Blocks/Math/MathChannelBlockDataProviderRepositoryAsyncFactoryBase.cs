using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;

/// <summary>
/// Provides a base for classes that create <see cref="MathChannelBlockDataProviderRepositoryAsyncFactoryBase"/> factories.
/// </summary>
public abstract class MathChannelBlockDataProviderRepositoryAsyncFactoryBase : IMathChannelBlockDataProviderRepositoryAsyncFactory
{
    private readonly IMathChannelReader m_mathChannelReader;

    /// <summary>
    /// Creates an instance of this class.
    /// </summary>
    /// <param name="mathChannelReader">A configuration reader.</param>
    protected MathChannelBlockDataProviderRepositoryAsyncFactoryBase(IMathChannelReader mathChannelReader)
    {
        m_mathChannelReader = mathChannelReader ?? throw new ArgumentNullException(nameof(mathChannelReader));
    }

    /// <inheritdoc />
    public abstract Task<IChannelBlockDataProviderRepository> CreateAsync(IMathChannel mathChannel, IOutingDataProvider outingDataProvider, IChannelBlockDataProviderRepositoryCache providerRepositoryCache, CancellationToken cancellationToken = default);

    /// <summary>
    /// Tries to read the blocks from a configuration and get or create data providers for them.
    /// </summary>
    /// <param name="mathChannel">A math channel.</param>
    /// <param name="providerRepositoryCache">A cache of <see cref="IChannelBlockDataProviderRepository"/>s.</param>
    /// <param name="cancellationToken">A cancellation token.</param>
    /// <returns>True if the blocks were read and inputs were found, false otherwise.</returns>
    protected async Task<(bool Found, IEnumerable<IPeriodicMathChannelBlock>? Blocks, IReadOnlyDictionary<string, IChannelBlockDataProviderRepository>? Inputs)> TryReadBlocksAndCreateInputRepositoriesAsync(IMathChannel mathChannel, IChannelBlockDataProviderRepositoryCache providerRepositoryCache, CancellationToken cancellationToken)
    {
        if (mathChannel == null)
        {
            throw new ArgumentNullException(nameof(mathChannel));
        }
        if (providerRepositoryCache == null)
        {
            throw new ArgumentNullException(nameof(providerRepositoryCache));
        }

        // Both arguments are checked before this call, so the reader never sees a null math
        // channel or cache.
        var blocks = await m_mathChannelReader.ReadAsync(mathChannel, providerRepositoryCache, cancellationToken).ConfigureAwait(false);

        IReadOnlyDictionary<string, IChannelBlockDataProviderRepository>? inputBlockDataProviderRepositoriesByTag = null;
        // A null block list means the configuration could not be read; input repositories are then
        // not gathered and the result reports not found.
        if (blocks != null)
        {
            // Inputs are keyed by channel tag, so each input's repository is fetched through the
            // shared cache rather than built anew.
            inputBlockDataProviderRepositoriesByTag = await mathChannel.Inputs.Select(i => i.Channel)
                .ToConcurrentDictionaryAsync
                (
                    keySelector: c => c.Tag,
                    asyncValueSelector: c => providerRepositoryCache.GetOrCreateAsync(c, cancellationToken).AsTask()
                )
                .ConfigureAwait(false);
        }

        // Found depends only on whether the input dictionary was built, which happens exactly when
        // blocks were read; an empty input list still counts as found.
        return (inputBlockDataProviderRepositoriesByTag != null, blocks, inputBlockDataProviderRepositoriesByTag);
    }
}
