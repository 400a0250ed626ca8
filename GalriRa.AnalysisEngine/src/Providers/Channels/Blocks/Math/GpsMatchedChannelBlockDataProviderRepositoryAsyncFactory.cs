/*
 * Asynchronously builds a GPS-matched repository for a coded math channel. It fetches the datum's
 * GPS lap distance and primary region progress channel providers, then the outing's GPS provider.
 * Only when a GPS provider exists and the channel's blocks and input repositories can be read does
 * it invoke the repository factory. Otherwise it returns null.
 */
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.Tags;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    /// <summary>
    /// An asynchronous factory to create <see cref="GpsMatchedChannelBlockDataProviderRepository"/> objects.
    /// </summary>
    public class GpsMatchedChannelBlockDataProviderRepositoryAsyncFactory : MathChannelBlockDataProviderRepositoryAsyncFactoryBase, IGpsMatchedChannelBlockDataProviderRepositoryAsyncFactory
    {
        readonly GpsMatchedChannelBlockDataProviderRepositoryFactory m_repositoryFactory;
        readonly IDatumChannelDataProviderRepository m_datumChannelDataProviderRepository;
        readonly IGpsVectorChannelDataProviderRepository m_gpsDataProviderRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="GpsMatchedChannelBlockDataProviderRepositoryAsyncFactory"/> class.
        /// </summary>
        public GpsMatchedChannelBlockDataProviderRepositoryAsyncFactory(IMathChannelReader mathChannelReader,
            GpsMatchedChannelBlockDataProviderRepositoryFactory repositoryFactory,
            IDatumChannelDataProviderRepository datumChannelDataProviderRepository, IGpsVectorChannelDataProviderRepository gpsDataProviderRepository)
            : base(mathChannelReader)
        {
            m_repositoryFactory = ThrowHelper.ThrowIfNull(repositoryFactory, nameof(repositoryFactory));
            m_datumChannelDataProviderRepository = ThrowHelper.ThrowIfNull(datumChannelDataProviderRepository, nameof(datumChannelDataProviderRepository));
            m_gpsDataProviderRepository = ThrowHelper.ThrowIfNull(gpsDataProviderRepository, nameof(gpsDataProviderRepository));
        }

        /// <inheritdoc />
        public override async Task<IChannelBlockDataProviderRepository> CreateAsync(IMathChannel mathChannel, IOutingDataProvider outingDataProvider,
            IChannelBlockDataProviderRepositoryCache providerRepositoryCache, CancellationToken cancellationToken = default)
        {
            // A math channel that is not an ICodedMathChannel is rejected with ArgumentException
            // before any data is fetched.
            if (mathChannel is not ICodedMathChannel codedMathChannel)
            {
                throw new System.ArgumentException("Must implement ICodedMathChannel.", nameof(mathChannel));
            }

            ThrowHelper.ThrowIfNull(providerRepositoryCache, nameof(providerRepositoryCache));

            // This stays null when the outing has no GPS provider or the blocks cannot be read,
            // and callers receive that null.
            IChannelBlockDataProviderRepository repository = null;

            // Both datum providers are fetched before the GPS check, so they are requested even
            // when the result ends up null.
            var datumDistanceChannelDataProvider = await
                m_datumChannelDataProviderRepository.GetAsync(ChannelTags.GpsLapDistance.Value, cancellationToken).ConfigureAwait(false);
            var datumProgressChannelDataProvider = await
                m_datumChannelDataProviderRepository.GetAsync(ChannelTags.PrimaryRegionProgress.Value, cancellationToken).ConfigureAwait(false);

            var (hasGpsProvider, gpsProvider) =
                await m_gpsDataProviderRepository.TryGetAsync(outingDataProvider, cancellationToken).ConfigureAwait(false);

            // Blocks and input repositories are only read once a GPS provider is known to exist.
            if (hasGpsProvider)
            {
                var (hasBlocks, blocks, inputRepositories) =
                    await TryReadBlocksAndCreateInputRepositoriesAsync(mathChannel, providerRepositoryCache, cancellationToken).ConfigureAwait(false);

                if (hasBlocks)
                {
                    // The distance provider goes before the progress provider. Both have the same
                    // type, so swapping them would still compile but feed progress where distance
                    // is expected.
                    repository = m_repositoryFactory.Invoke(blocks, codedMathChannel, inputRepositories, datumDistanceChannelDataProvider,
                        datumProgressChannelDataProvider, gpsProvider, outingDataProvider);
                }
            }

            return repository;
        }
    }
}
