/*
 * Builds the region-proportional repository for a math channel asynchronously. CreateAsync asks
 * the base class to read the channel's blocks and create its input repositories from the
 * repository cache. Only when that read succeeds does it hand the blocks, channel, inputs and
 * outing data provider to the injected synchronous factory delegate. A failed read yields null
 * rather than an exception.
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
    /// Asynchronous factory of <see cref="RegionProportionalMathChannelBlockDataProviderRepository"/> instances.
    /// </summary>
    public class RegionProportionalMathChannelBlockDataProviderRepositoryAsyncFactory : MathChannelBlockDataProviderRepositoryAsyncFactoryBase, IRegionProportionalMathChannelBlockDataProviderRepositoryAsyncFactory
    {
        #region Fields

        /// <summary>
        /// Synchronous delegate that builds the repository; it is called at most once per
        /// CreateAsync call, and only after a successful read.
        /// </summary>
        private readonly RegionProportionalMathChannelBlockDataProviderRepositoryFactory m_repositoryFactory;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="RegionProportionalMathChannelBlockDataProviderRepositoryAsyncFactory"/>.
        /// </summary>
        /// <param name="mathChannelReader"> The <see cref="IMathChannelReader"/> instance. </param>
        /// <param name="repositoryFactory"> The <see cref="RegionProportionalMathChannelBlockDataProviderRepositoryFactory"/> instance. </param>
        [Obsolete("Instantiate via AutoFac")]
        public RegionProportionalMathChannelBlockDataProviderRepositoryAsyncFactory(IMathChannelReader mathChannelReader,
                                                                                    RegionProportionalMathChannelBlockDataProviderRepositoryFactory repositoryFactory)
            : base(mathChannelReader)
        {
            // Checked at construction so that CreateAsync needs no null guard; a null argument
            // throws ArgumentNullException naming the parameter.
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
            // Starts as null so that a failed read falls through to the single return below.
            IChannelBlockDataProviderRepository? repository = null;

            // The cancellation token reaches only this read. The factory call below is synchronous
            // and is not cancellable.
            var (success, blocks, inputRepositories) = await TryReadBlocksAndCreateInputRepositoriesAsync(mathChannel, providerRepositoryCache, cancellationToken).ConfigureAwait(false);

            // The blocks and input repositories are used only when the read reports success.
            if (success)
                repository = m_repositoryFactory.Invoke(blocks, mathChannel, inputRepositories, outingDataProvider);

            // Null here means the blocks or inputs could not be read, and callers must handle it.
            return repository;
        }
        #endregion
    }
}
