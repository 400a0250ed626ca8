/*
 * Creates repositories for ordinary periodic math channels: it validates its arguments, reads the
 * channel's blocks and input repositories through the base class and, on success, passes them with
 * the outing data provider to the periodic repository factory.
 */
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Attributes;
using Qualefen.Caching;
using Qualefen.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    public class DefaultMathChannelBlockDataProviderRepositoryAsyncFactory : MathChannelBlockDataProviderRepositoryAsyncFactoryBase,
        IDefaultMathChannelBlockDataProviderRepositoryAsyncFactory
    {
        private readonly PeriodicMathChannelBlockDataProviderRepositoryFactory m_mathChannelBlockDataProviderRepositoryFactory;

        public DefaultMathChannelBlockDataProviderRepositoryAsyncFactory(PeriodicMathChannelBlockDataProviderRepositoryFactory periodicMathChannelBlockDataProviderRepositoryFactory, IMathChannelReader mathChannelReader)
            : base(mathChannelReader)
        {
            m_mathChannelBlockDataProviderRepositoryFactory = periodicMathChannelBlockDataProviderRepositoryFactory ?? throw new ArgumentNullException(nameof(periodicMathChannelBlockDataProviderRepositoryFactory));
        }

        public override async Task<IChannelBlockDataProviderRepository> CreateAsync(IMathChannel mathChannel, IOutingDataProvider outingDataProvider, IChannelBlockDataProviderRepositoryCache providerRepositoryCache, CancellationToken cancellationToken = default)
        {
            // Both arguments are checked before any reading starts, so a null argument throws
            // without touching the math channel reader.
            if (mathChannel is null)
            {
                throw new ArgumentNullException(nameof(mathChannel));
            }

            if (providerRepositoryCache == null)
            {
                throw new ArgumentNullException(nameof(providerRepositoryCache));
            }

            IChannelBlockDataProviderRepository repository = null;
            // Nothing is created before the read, unlike the datum-scaled factory, so no cleanup
            // is needed when the read fails or throws.
            var (success, blocks, inputRepositories) = await TryReadBlocksAndCreateInputRepositoriesAsync(mathChannel, providerRepositoryCache, cancellationToken).ConfigureAwait(false);
            if (success)
            {
                repository = m_mathChannelBlockDataProviderRepositoryFactory(blocks, mathChannel, inputRepositories, outingDataProvider);
            }
            
            // A null return, not an exception, signals that the blocks could not be read.
            return repository;
        }
    }
}
