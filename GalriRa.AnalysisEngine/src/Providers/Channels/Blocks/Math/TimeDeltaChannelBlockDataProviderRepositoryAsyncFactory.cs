/*
 * Asynchronously builds a time-delta repository for a math channel. It checks the arguments, looks
 * up the datum provider for the channel's input tag, and reads the channel's blocks and input
 * repositories through the base class. Only after those steps does it invoke the injected
 * repository factory. It returns null, not an exception, when no datum provider exists for the
 * input tag or when the input repositories cannot be created.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    public class TimeDeltaChannelBlockDataProviderRepositoryAsyncFactory : 
        MathChannelBlockDataProviderRepositoryAsyncFactoryBase, ITimeDeltaChannelBlockDataProviderRepositoryAsyncFactory
    {
        /// <summary>
        /// Delegate taking the blocks, channel, input repositories, datum provider and outing
        /// provider; the repository's other constructor dependencies are not passed through here.
        /// </summary>
        private readonly TimeDeltaChannelBlockDataProviderRepositoryFactory m_timeDeltaChannelBlockDataProviderRepositoryFactory;
        private readonly IDatumChannelDataProviderRepository m_datumChannelDataProviderRepository;

        public TimeDeltaChannelBlockDataProviderRepositoryAsyncFactory(
            IMathChannelReader mathChannelReader,
            TimeDeltaChannelBlockDataProviderRepositoryFactory timeDeltaChannelBlockDataProviderRepositoryFactory,
            IDatumChannelDataProviderRepository datumChannelDataProviderRepository) : base(mathChannelReader)
        {
            m_timeDeltaChannelBlockDataProviderRepositoryFactory = timeDeltaChannelBlockDataProviderRepositoryFactory
                ?? throw new ArgumentNullException(nameof(timeDeltaChannelBlockDataProviderRepositoryFactory));
            m_datumChannelDataProviderRepository = datumChannelDataProviderRepository ??
                                                   throw new ArgumentNullException(nameof(datumChannelDataProviderRepository));
        }

        public override async Task<IChannelBlockDataProviderRepository?>
            CreateAsync(
                IMathChannel mathChannel,
                IOutingDataProvider outingDataProvider,
                IChannelBlockDataProviderRepositoryCache providerRepositoryCache,
                CancellationToken cancellationToken = default)
        {
            // The as-cast turns both a null channel and a channel of another type into this
            // ArgumentException, so a null mathChannel never produces ArgumentNullException.
            if ((mathChannel as ISingleInputCodedMathChannel) is not { } timeDeltaMathChannel)
            {
                throw new ArgumentException("Must implement ISingleInputCodedMathChannel.", nameof(mathChannel));
            }

            if (outingDataProvider is null)
            {
                throw new ArgumentNullException(nameof(outingDataProvider));
            }

            if (providerRepositoryCache is null)
            {
                throw new ArgumentNullException(nameof(providerRepositoryCache));
            }

            IChannelBlockDataProviderRepository? repository = null;
            // The datum provider is fetched by the input channel's tag before any blocks are read,
            // so a missing provider skips block reading and input-repository creation entirely.
            IDatumChannelDataProvider? datumChannelDataProvider =
                await m_datumChannelDataProviderRepository.GetAsync(timeDeltaMathChannel.InputChannel.Tag, cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);
            if (datumChannelDataProvider is not null)
            {
                (bool hasCreatedInputRepositorys,
                    IEnumerable<IPeriodicMathChannelBlock> blocks,
                        IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories) = 
                        await TryReadBlocksAndCreateInputRepositoriesAsync(mathChannel, providerRepositoryCache, cancellationToken)
                            .ConfigureAwait(continueOnCapturedContext: false);
                // When the base class reports failure, the returned blocks and repositories are
                // ignored and repository stays null.
                if (hasCreatedInputRepositorys)
                {
                    repository = m_timeDeltaChannelBlockDataProviderRepositoryFactory.Invoke(
                        blocks,
                        timeDeltaMathChannel,
                        inputRepositories,
                        datumChannelDataProvider,
                        outingDataProvider);
                }
            }

            // Null here means either that no datum provider was found or that the input
            // repositories could not be created; callers cannot tell which.
            return repository;
        }
    }
}
