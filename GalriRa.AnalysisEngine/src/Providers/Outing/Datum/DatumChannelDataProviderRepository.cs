using System;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Caching;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum
{
    /// <summary>
    /// A <see cref="DatumChannelDataProvider"/> repository
    /// </summary>
    public class DatumChannelDataProviderRepository : IDatumChannelDataProviderRepository
    {
        /// <summary>
        /// Weak references let providers nobody uses any more be collected; a later call for the
        /// same tag then builds a fresh one.
        /// </summary>
        private readonly IConcurrentWeakReferenceCache<string, IDatumChannelDataProvider> m_cache;
        private readonly DatumChannelDataProviderFactory m_datumChannelDataProviderFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatumChannelDataProviderRepository"/> class.
        /// </summary>
        /// <param name="datumChannelDataProviderFactory">The datum datum provider factory method</param>
        /// <param name="cacheFactory">The factory method to create a <see cref="IConcurrentWeakReferenceCache{TKey, TValue}"/> instance</param>
        public DatumChannelDataProviderRepository(DatumChannelDataProviderFactory datumChannelDataProviderFactory, Func<IConcurrentWeakReferenceCache<string, IDatumChannelDataProvider>> cacheFactory)
        {
            if (cacheFactory == null)
            {
                throw new ArgumentNullException(nameof(cacheFactory));
            }

            m_datumChannelDataProviderFactory = datumChannelDataProviderFactory ?? throw new ArgumentNullException(nameof(datumChannelDataProviderFactory));

            m_cache = cacheFactory();
        }

        /// <summary>
        /// Gets or creates a <see cref="DatumChannelDataProvider"/> with the specified tag
        /// </summary>
        /// <param name="tag">The channel tag</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task that represents the asynchronous <see cref="DatumChannelDataProvider"/> creation operation</returns>
        public async Task<IDatumChannelDataProvider> GetAsync(string tag, CancellationToken cancellationToken = default)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            // Initialization runs inside the add delegate, so a provider only goes into the cache
            // once it is already subscribed to the datum span.
            var datumChannelDataProvider = await m_cache.GetOrAddAsync(tag, async () =>
            {
                // Create the channel data provider
                var datumChannelDataProvider = m_datumChannelDataProviderFactory(tag);

                /*
                 * Initialize the view model.
                 * 
                 * Although a bit ugly, this allows us to check if the data provider being loaded from the 
                 * cache is already initialized and if not to initialize it (for example, one that has been rentered)
                 */
                await ((IDatumDataProvider)datumChannelDataProvider).InitializeAsync(cancellationToken).ConfigureAwait(false);

                return datumChannelDataProvider;
            }).ConfigureAwait(false);

            return datumChannelDataProvider;
        }
    }
}
