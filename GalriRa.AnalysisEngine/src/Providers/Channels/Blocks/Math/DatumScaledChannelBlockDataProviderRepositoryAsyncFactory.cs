/*
 * Creates datum-scaled math channel repositories asynchronously. CreateAsync checks the channel
 * type, creates an owned scaling factor provider for the input channel's tag and initializes it,
 * then reads the channel's blocks and builds its input repositories through the base class. A
 * repository is built only when that read succeeds, and the owned provider is passed into it; in
 * every other outcome the provider is disposed before the method returns or rethrows.
 */
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.AnalysisEngine.Sessions;
using System;
using System.Threading;
using System.Threading.Tasks;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    public class DatumScaledChannelBlockDataProviderRepositoryAsyncFactory : MathChannelBlockDataProviderRepositoryAsyncFactoryBase,
        IDatumScaledChannelBlockDataProviderRepositoryAsyncFactory
    {
        private readonly IAnalysisEngineSession m_analysisEngineSession;
        private readonly DatumScaledChannelBlockDataProviderRepositoryFactory m_datumScaledChannelBlockDataProviderRepositoryFactory;
        private readonly OwnedDatumToOutingTimeRegionScalingFactorProviderFactory m_datumToOutingTimeRegionScalingFactorProviderFactory;

        public DatumScaledChannelBlockDataProviderRepositoryAsyncFactory(IAnalysisEngineSession analysisEngineSession, IMathChannelReader mathChannelReader, 
            DatumScaledChannelBlockDataProviderRepositoryFactory datumScaledChannelBlockDataProviderRepositoryFactory, OwnedDatumToOutingTimeRegionScalingFactorProviderFactory datumToOutingTimeRegionScalingFactorProviderFactory)
            : base(mathChannelReader)
        {
            m_analysisEngineSession = analysisEngineSession.ThrowIfNull(nameof(analysisEngineSession));
            m_datumScaledChannelBlockDataProviderRepositoryFactory = datumScaledChannelBlockDataProviderRepositoryFactory.ThrowIfNull(nameof(datumScaledChannelBlockDataProviderRepositoryFactory));
            m_datumToOutingTimeRegionScalingFactorProviderFactory = datumToOutingTimeRegionScalingFactorProviderFactory.ThrowIfNull(nameof(datumToOutingTimeRegionScalingFactorProviderFactory));
        }

        public override async Task<IChannelBlockDataProviderRepository> CreateAsync(IMathChannel mathChannel, IOutingDataProvider outingDataProvider, IChannelBlockDataProviderRepositoryCache providerRepositoryCache, CancellationToken cancellationToken = default)
        {
            // A null mathChannel also fails this type test, so it raises ArgumentException rather
            // than ArgumentNullException.
            if (!(mathChannel is ISingleInputCodedMathChannel gpsLapDistanceMathChannel))
            {
                throw new ArgumentException("Must implement ISingleInputCodedMathChannel.", nameof(mathChannel));
            }

            providerRepositoryCache.ThrowIfNull(nameof(providerRepositoryCache));

            // Stays null unless the repository factory returns; the finally block relies on this
            // to decide whether it must dispose the owned provider.
            IChannelBlockDataProviderRepository repository = null;
            // The owned provider is created before block reading. If reading fails it is not
            // handed to a repository and is disposed here.
            var datumToOutingTimeRegionScalingFactorProvider = m_datumToOutingTimeRegionScalingFactorProviderFactory(gpsLapDistanceMathChannel.InputChannel.Tag, outingDataProvider);
            try
            {
                // Initialization is awaited before blocks are read, so a failed or cancelled
                // initialization ends the call with the provider disposed and no blocks read.
                await datumToOutingTimeRegionScalingFactorProvider.Value.InitializeAsync(cancellationToken).ConfigureAwait(false);
                var (success, blocks, inputRepositories) = await TryReadBlocksAndCreateInputRepositoriesAsync(mathChannel, providerRepositoryCache, cancellationToken).ConfigureAwait(false);
                if (success)
                {
                    // From here the repository owns the provider. An exception inside the
                    // repository factory, such as its datum or region dependency checks, leaves
                    // repository null, so the provider is still disposed.
                    repository = m_datumScaledChannelBlockDataProviderRepositoryFactory(blocks, gpsLapDistanceMathChannel, inputRepositories, datumToOutingTimeRegionScalingFactorProvider, outingDataProvider);
                }
            }
            finally
            {
                if (repository == null)
                {
                    datumToOutingTimeRegionScalingFactorProvider.Dispose();
                }
            }

            // Null when the blocks could not be read.
            return repository;
        }
    }
}
