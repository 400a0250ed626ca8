/*
 * Builds the region-relative repository for a math channel asynchronously. It reads the channel's
 * blocks and input repositories through the base-class helper, using the given repository cache.
 * When the read succeeds, it passes them with the channel and outing data provider to the injected
 * repository factory delegate. Otherwise it returns null, so a missing result signals an
 * unreadable channel rather than an error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Extensions;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    /// <summary>
    /// Asynchronous factory of <see cref="RegionRelativeMathChannelBlockDataProviderRepository"/> instances.
    /// </summary>
    public class RegionRelativeMathChannelBlockDataProviderRepositoryAsyncFactory : MathChannelBlockDataProviderRepositoryAsyncFactoryBase, IRegionRelativeMathChannelBlockDataProviderRepositoryAsyncFactory
    {
        #region Fields

        /// <summary>
        /// Delegate invoked synchronously to build the repository, at most once per CreateAsync
        /// call.
        /// </summary>
        private readonly RegionRelativeMathChannelBlockDataProviderRepositoryFactory m_repositoryFactory;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="RegionRelativeMathChannelBlockDataProviderRepositoryAsyncFactory"/>.
        /// </summary>
        /// <param name="mathChannelReader"> The <see cref="IMathChannelReader"/> instance. </param>
        /// <param name="repositoryFactory"> The <see cref="RegionRelativeMathChannelBlockDataProviderRepositoryFactory"/> instance. </param>
        [Obsolete("Instantiate via AutoFac")]
        public RegionRelativeMathChannelBlockDataProviderRepositoryAsyncFactory(IMathChannelReader mathChannelReader,
                                                                                RegionRelativeMathChannelBlockDataProviderRepositoryFactory repositoryFactory)
            : base(mathChannelReader)
        {
            // Rejects a null factory up front with ArgumentNullException, so later calls can use
            // the field directly.
            m_repositoryFactory = repositoryFactory ?? throw new ArgumentNullException(nameof(repositoryFactory));
        }
        #endregion

        #region Methods

        /// <inheritdoc />
        public override async Task<IChannelBlockDataProviderRepository?> CreateAsync(IMathChannel mathChannel,
                                                                                     IOutingDataProvider outingDataProvider,
                                                                                     IChannelBlockDataProviderRepositoryCache providerRepositoryCache,
                                                                                     CancellationToken cancellationToken = default)
        {
            // Remains null unless the read succeeds, giving one exit point for both outcomes.
            IChannelBlockDataProviderRepository? repository = null;

            // Only this awaited read observes the cancellation token; the helper returns a success
            // flag with the blocks and input repositories.
            var (success, blocks, inputRepositories) = await TryReadBlocksAndCreateInputRepositoriesAsync(mathChannel, providerRepositoryCache, cancellationToken).ConfigureAwait(false);

            // When success is false, the returned blocks and inputs are ignored and no repository
            // is built.
            if (success)
                repository = m_repositoryFactory.Invoke(blocks, mathChannel, inputRepositories, outingDataProvider);

            // Returns either the newly built repository or null.
            return repository;
        }
        #endregion
    }
}
