/*
 * Maps math channel tags to factories held as Lazy values in a concurrent cache, so a factory is
 * created the first time TryGetFor finds it rather than when it is registered.
 */
using GalriRa.AnalysisEngine.Data;
using Qualefen.Caching;
using Qualefen.Extensions;
using System;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public class MathChannelFactoryRepository : IMathChannelFactoryRepository
    {
        /// <summary>
        /// Both the cache and each factory are lazy: Register and TryGetFor force the cache, but
        /// only TryGetFor forces a factory.
        /// </summary>
        private readonly Lazy<IConcurrentEternalCache<string, Lazy<IMathChannelFactory>>> m_mathChannelFactoryCache;

        public MathChannelFactoryRepository(Lazy<IConcurrentEternalCache<string, Lazy<IMathChannelFactory>>> mathChannelFactoryCache)
        {
            m_mathChannelFactoryCache = mathChannelFactoryCache ?? throw new ArgumentNullException(nameof(mathChannelFactoryCache));
        }

        public (bool Success, IMathChannelFactory? Factory) TryGetFor(string tag)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            IMathChannelFactory? factory = null;
            if (m_mathChannelFactoryCache.Value.TryGetValue(tag, out var lazy))
            {
                factory = lazy!.Value;
            }

            // Success depends on the factory being non-null, so a registered Lazy that yields null
            // reads as not found.
            return (factory != null, factory);
        }

        public void Register(string tag, Lazy<IMathChannelFactory> mathChannelFactory)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            if (mathChannelFactory == null) throw new ArgumentNullException(nameof(mathChannelFactory));

            // The result of TryAdd is ignored, so a second registration for the same tag raises no
            // error here.
            m_mathChannelFactoryCache.Value.TryAdd(tag, mathChannelFactory);
        }
    }
}
