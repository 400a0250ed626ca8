/*
 * Chooses which async repository factory builds data providers for a math channel, based on the
 * channel's tag. Factories are registered per tag as lazies and stored in a cache that is built
 * once at construction. SelectFactory looks up the tag and falls back to a shared default factory
 * when no registration exists, so a tag's Register call must come before SelectFactory for it to
 * take effect.
 */
using System;
using GalriRa.AnalysisEngine.MathChannels;
using Qualefen.Caching;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;

/// <summary>
/// Creates instances of the appropriate <see cref="IChannelBlockDataProviderRepository{T}"/> implementation for
/// any <see cref="IMathChannel"/>.
/// </summary>
public class MathChannelBlockDataProviderRepositoryFactorySelector : IMathChannelBlockDataProviderRepositoryFactorySelector
{
    private const string s_mathChannelTagPrefix = "com.qualefen.channel.math.";
    private readonly IEternalCache<string, Lazy<IMathChannelBlockDataProviderRepositoryAsyncFactory>> m_mathChannelBlockDataProviderRepositoryAsyncFactoriesCache;
    private readonly Lazy<IDefaultMathChannelBlockDataProviderRepositoryAsyncFactory> m_defaultMathChannelBlockDataProviderRepositoryAsyncFactory;

    public MathChannelBlockDataProviderRepositoryFactorySelector(Lazy<IDefaultMathChannelBlockDataProviderRepositoryAsyncFactory> defaultMathChannelBlockDataProviderRepositoryAsyncFactory, Func<IEternalCache<string, Lazy<IMathChannelBlockDataProviderRepositoryAsyncFactory>>> mathChannelBlockDataProviderRepositoryAsyncFactoriesCacheFactory)
    {
        if (mathChannelBlockDataProviderRepositoryAsyncFactoriesCacheFactory == null)
        {
            throw new ArgumentNullException(nameof(mathChannelBlockDataProviderRepositoryAsyncFactoriesCacheFactory));
        }

        // The cache factory delegate is called only here, so each selector holds the cache
        // instance it created. The null check above runs first, so a null delegate is reported as
        // an argument error.
        m_mathChannelBlockDataProviderRepositoryAsyncFactoriesCache = mathChannelBlockDataProviderRepositoryAsyncFactoriesCacheFactory();
        m_defaultMathChannelBlockDataProviderRepositoryAsyncFactory = defaultMathChannelBlockDataProviderRepositoryAsyncFactory ?? throw new ArgumentNullException(nameof(defaultMathChannelBlockDataProviderRepositoryAsyncFactory));
    }

    /// <inheritdoc />
    public IMathChannelBlockDataProviderRepositoryAsyncFactory SelectFactory(IMathChannel mathChannel)
    {
        if (mathChannel == null)
        {
            throw new ArgumentNullException(nameof(mathChannel));
        }

        // Reading Value on either lazy is what builds the factory. Neither a registered factory
        // nor the default one is created until a channel first selects it.
        return m_mathChannelBlockDataProviderRepositoryAsyncFactoriesCache.TryGetValue(mathChannel.Tag, out var factory) ? factory.Value : m_defaultMathChannelBlockDataProviderRepositoryAsyncFactory.Value;
    }

    /// <inheritdoc />
    public void Register(string tag, Lazy<IMathChannelBlockDataProviderRepositoryAsyncFactory> factory)
    {
        if (factory == null)
        {
            throw new ArgumentNullException(nameof(factory));
        }
        tag.ThrowIfNullOrWhiteSpace(nameof(tag));
        // The comparison is ordinal and case-sensitive, so a tag that matches the prefix constant
        // only when letter case is ignored is rejected.
        if (!tag.StartsWith(s_mathChannelTagPrefix, StringComparison.Ordinal))
        {
            throw new NotSupportedException("tag must be a math channel tag.");
        }

        // The result of TryAdd is discarded, so Register gives no sign of whether the tag was
        // added.
        m_mathChannelBlockDataProviderRepositoryAsyncFactoriesCache.TryAdd(tag, factory);
    }
}
