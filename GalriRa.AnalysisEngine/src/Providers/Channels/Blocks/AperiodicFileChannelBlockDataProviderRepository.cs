namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
    using System;
    using System.Collections.Generic;
    using Qualefen.Caching;
    using DataAccess;
    using DataAccess.Data;
    using DataAccess.Documents;
    using Providers.Channels.Blocks.Math;

    /// <summary>
    ///   A repository responsible for tracking, creating, and providing instances of
    ///   <see cref="GalriRa.AnalysisEngine.Providers.Channels.Blocks.AperiodicFileChannelBlockDataProvider"/>.
    /// </summary>
    /// <typeparam name="TCalibratedValue"> The type of calibrated values in the channel. </typeparam>
    public class AperiodicFileChannelBlockDataProviderRepository<TCalibratedValue>
      : ChannelBlockDataProviderRepository<IAperiodicFileChannelBlock, TCalibratedValue>,
        IAperiodicChannelBlockDataProviderRepository<TCalibratedValue>
      where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>
    {
        /// <summary>
        /// Both dependencies are checked in the constructor so a missing one fails at construction
        /// rather than at first block lookup.
        /// </summary>
        private readonly IAperiodicChannelBlockDataProviderFactory m_aperiodicChannelBlockDataProviderFactory;
        private readonly IChannelReader m_channelReader;

        /// <summary>
        ///   <para>
        ///     Creates a new instance of the
        ///     <see cref="AperiodicFileChannelBlockDataProviderRepository{TCalibrationRecord}" />
        ///     class.
        ///   </para>
        /// </summary>
        /// <param name="blocks"> The blocks corresponding to the <paramref name="channel" />. </param>
        /// <param name="channel"> The channel the <paramref name="blocks" /> represent. </param>
        /// <param name="channelReader"> A reader which provides support for all channel types. </param>
        /// <param name="channelBlockFinder">
        ///   A provider for locating blocks over a specific range.
        /// </param>
        /// <param name="aperiodicChannelBlockDataProviderFactory">
        ///   A factory responsible for creating unique instances of <see cref="IChannelBlockDataProvider{TValue}" />
        ///   for use by the repository.
        /// </param>
        /// <param name="cacheFactory">
        ///   A factory responsible for creating new cache instances for tracking and directing use of data providers.
        /// </param>
        /// <param name="neighborCacheFactory">
        ///   A factory responsible for creating new cache instances for tracking and directing use of neighbor
        ///   block data providers.
        /// </param>
        /// <param name="neighborChannelBlockDataProviderFactory">
        ///   A factory supporting creation of channel block data providers being used as neighbors.
        /// </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public AperiodicFileChannelBlockDataProviderRepository(
            IEnumerable<IAperiodicFileChannelBlock> blocks, IChannel channel,
            IChannelReader channelReader,
            IChannelBlockFinder channelBlockFinder,
            IAperiodicChannelBlockDataProviderFactory aperiodicChannelBlockDataProviderFactory,
            Func<IConcurrentWeakReferenceCache<int,
                IChannelBlockDataProvider<TCalibratedValue>>> cacheFactory,
            Func<IConcurrentWeakReferenceCache<int,
                    INeighborChannelBlockDataProvider<TCalibratedValue>>>
                neighborCacheFactory,
            INeighborChannelBlockDataProviderFactory neighborChannelBlockDataProviderFactory)
            : base(blocks, channel, channelBlockFinder, cacheFactory,
                neighborCacheFactory, neighborChannelBlockDataProviderFactory)
        {
            // The base class receives and checks the shared dependencies; this class checks only
            // the two it keeps.
            m_aperiodicChannelBlockDataProviderFactory =
                aperiodicChannelBlockDataProviderFactory
                    ?? throw new ArgumentNullException(nameof(
                        aperiodicChannelBlockDataProviderFactory));

            // The reader is passed to every provider the factory creates, so it must live as long
            // as this repository.
            m_channelReader = channelReader
                ?? throw new ArgumentNullException(nameof(channelReader));
        }

        /// <inheritdoc />
        IReadOnlyList<IAperiodicChannelBlock> IChannelBlockProvider<IAperiodicChannelBlock>.Blocks
          => Blocks;

        /// <inheritdoc />
        protected override IChannelBlockDataProvider<TCalibratedValue>
            CreateChannelBlockDataProvider(IAperiodicFileChannelBlock currentBlock,
              IAperiodicFileChannelBlock previousBlock)
        {
            // Instantiate the block provider using factory, as it supports
            // better isolation and testability.
            return (IChannelBlockDataProvider<TCalibratedValue>)
                m_aperiodicChannelBlockDataProviderFactory.Create(currentBlock,
                    previousBlock, Channel, m_channelReader);
        }
    }
}
