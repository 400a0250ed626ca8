namespace GalriRa.AnalysisEngine.Extensions
{
    using System;
    using System.Threading.Tasks;
    using Qualefen.Caching;

    /// <summary>
    /// A get-or-add look-up that can leave a null (invalid) result out of the cache, so that a later
    /// call runs the factory again.
    /// </summary>
    public static class CacheExtensions
    {
        /// <summary>
        /// Gets the cached value for <paramref name="key"/>, or adds the one the factory gives; a null
        /// value is added only when <paramref name="treatNullValueAsAddition"/> is true.
        /// </summary>
        public static async ValueTask<TValue> GetOrAddAsync<TKey, TValue>(this ICache<TKey, TValue> cache, TKey key, Func<Task<TValue>> factory, bool treatNullValueAsAddition)
        {
            if (treatNullValueAsAddition)
            {
                return await cache.GetOrAddAsync(key, factory).ConfigureAwait(false);
            }

            if (cache.TryGetValue(key, out var existing) && existing is not null)
            {
                return existing;
            }

            var value = await factory().ConfigureAwait(false);

            // Another caller may have added a value for the key meanwhile; that one is kept.
            if (value is null || cache.TryAdd(key, value) || !cache.TryGetValue(key, out existing) || existing is null)
            {
                return value;
            }

            return existing;
        }
    }
}
