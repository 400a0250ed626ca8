using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Caching;

namespace GalriRa.AnalysisEngine.Providers.Channels
{
    /// <summary>
    ///     Represents a singleton instance of accessing the GPS vector channel data providers.
    /// </summary>
    public class GpsVectorChannelDataProviderRepository : IGpsVectorChannelDataProviderRepository
    {
        private readonly GpsVectorChannelDataProviderFactory m_gpsVectorChannelDataProviderFactory;
        private readonly Lazy<IConcurrentWeakReferenceCache<Guid, IGpsVectorChannelDataProvider>> m_gpsVectorChannelDataProviderCache;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GpsVectorChannelDataProviderRepository" /> class.
        /// </summary>
        /// <param name="gpsVectorChannelDataProviderFactory">The GPS vector channel data provider factory.</param>
        /// <param name="gpsVectorChannelDataProviderCache">The GPS vector channel data provider cache.</param>
        public GpsVectorChannelDataProviderRepository(GpsVectorChannelDataProviderFactory gpsVectorChannelDataProviderFactory,
            Lazy<IConcurrentWeakReferenceCache<Guid, IGpsVectorChannelDataProvider>> gpsVectorChannelDataProviderCache)
        {
            // Both dependencies are required. The cache itself is created only when it is first
            // read, on the first lookup.
            m_gpsVectorChannelDataProviderFactory = gpsVectorChannelDataProviderFactory ?? throw new ArgumentNullException(nameof(gpsVectorChannelDataProviderFactory));
            m_gpsVectorChannelDataProviderCache = gpsVectorChannelDataProviderCache ?? throw new ArgumentNullException(nameof(gpsVectorChannelDataProviderCache));
        }

        /// <summary>
        ///     Attempts to get the GPS vector channel data provider for the outing, provided it has one.
        /// </summary>
        /// <param name="outingDataProvider">The outing data provider.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        ///     Whether the GPS vector channel data provider has components, and the data provider itself.
        /// </returns>
        public async Task<(bool hasComponents, IGpsVectorChannelDataProvider dataProvider)> TryGetAsync(IOutingDataProvider outingDataProvider,
            CancellationToken cancellationToken = default)
        {
            if (outingDataProvider == null)
            {
                throw new ArgumentNullException(nameof(outingDataProvider));
            }

            // Providers are keyed by outing id, so every caller for the same outing shares one
            // instance. A new provider is built and initialised only when the cache holds none for
            // that id.
            var dataProvider = await m_gpsVectorChannelDataProviderCache.Value.GetOrAddAsync(outingDataProvider.Outing.Id,
                    async () =>
                    {
                        var dataProvider = m_gpsVectorChannelDataProviderFactory(outingDataProvider);

                        // Initialisation finishes inside the factory callback, before the provider
                        // is returned from it, so the cache is never given a provider whose
                        // initialisation was not awaited.
                        await dataProvider.InitializeAsync(cancellationToken)
                            .ConfigureAwait(false);

                        return dataProvider;
                    },
                    false)
                .ConfigureAwait(false);

            // A provider without components is still cached and returned. Callers must check
            // hasComponents before reading values.
            return (dataProvider.HasComponents, dataProvider);
        }
    }
}
