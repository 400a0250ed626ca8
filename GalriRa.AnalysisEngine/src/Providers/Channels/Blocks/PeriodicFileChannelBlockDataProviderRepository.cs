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
    ///   <see cref="GalriRa.AnalysisEngine.Providers.Channels.Blocks.PeriodicChannelBlockDataProvider"/>.
    /// </summary>
    /// <typeparam name="TCalibratedValue"> The type of calibrated values in the channel. </typeparam>
    public class PeriodicFileChannelBlockDataProviderRepository<TCalibratedValue>
      : ChannelBlockDataProviderRepository<IPeriodicChannelBlock, TCalibratedValue>,
        IPeriodicChannelBlockDataProviderRepository<TCalibratedValue>
      where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>
    {
        /// <summary>
        /// Providers are built by this factory rather than constructed directly, so the repository
        /// does not depend on a concrete provider type.
        /// </summary>
        private readonly IPeriodicChannelBlockDataProviderFactory
            m_periodicChannelBlockDataProviderFactory;

        /// <summary>
        /// The reader is passed to every provider the factory creates, so it must live as long as
        /// this repository.
        /// </summary>
        private readonly IChannelReader m_channelReader;

        /// <summary>
        ///   <para>
        ///     Creates a new instance of the
        ///     <see cref="PeriodicFileChannelBlockDataProviderRepository{TCalibrationRecord}" />
        ///     class.
        ///   </para>
        /// </summary>
        /// <param name="blocks"> The blocks corresponding to the <paramref name="channel" />. </param>
        /// <param name="channel"> The channel the <paramref name="blocks" /> represent. </param>
        /// <param name="periodicChannelBlockDataProviderFactory">
        ///   A factory responsible for creating unique instances of <see cref="IChannelBlockDataProvider{TValue}" />
        ///   for use by the repository.
        /// </param>
        /// <param name="channelReader"> A reader which provides support for all channel types. </param>
        /// <param name="channelBlockFinder">
        ///   A provider for locating blocks over a specific range.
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
        public PeriodicFileChannelBlockDataProviderRepository(
            IEnumerable<IPeriodicChannelBlock> blocks, IChannel channel,
            IPeriodicChannelBlockDataProviderFactory periodicChannelBlockDataProviderFactory,
            IChannelReader channelReader,
            IChannelBlockFinder channelBlockFinder,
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
            // these two, so a missing one fails here rather than on first block access.
            m_periodicChannelBlockDataProviderFactory =
                periodicChannelBlockDataProviderFactory
                    ?? throw new ArgumentNullException(nameof(
                        periodicChannelBlockDataProviderFactory));

            // A null reader is rejected now, because the first provider creation would otherwise
            // fail much later.
            m_channelReader = channelReader
                ?? throw new ArgumentNullException(nameof(channelReader));
        }

        /// <inheritdoc />
        IReadOnlyList<IPeriodicChannelBlock> IChannelBlockProvider<IPeriodicChannelBlock>.Blocks
          => Blocks;

        /// <inheritdoc />
        protected override IChannelBlockDataProvider<TCalibratedValue>
            CreateChannelBlockDataProvider(IPeriodicChannelBlock currentBlock,
              IPeriodicChannelBlock previousBlock)
        {
            // Instantiate the block provider using factory, as it supports
            // better isolation and testability.
            return (IChannelBlockDataProvider<TCalibratedValue>)
                m_periodicChannelBlockDataProviderFactory.Create(currentBlock,
                    previousBlock, Channel, m_channelReader);
        }
    }
}
