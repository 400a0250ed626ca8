namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
    using System;
    using System.Collections.Generic;
    using Calculators;
    using Qualefen.Caching;
    using Qualefen.Extensions;
    using DataAccess.Data;
    using Interpolation;
    using MathChannels;
    using Providers.Channels.Blocks.Math;
    using Providers.Outing;

    /// <summary>
    ///   A repository responsible for tracking, creating, and providing instances of
    ///   <see cref="GalriRa.AnalysisEngine.Providers.Channels.Blocks.PeriodicMathChannelBlockDataProvider"/>.
    /// </summary>
    public class PeriodicMathChannelBlockDataProviderRepository
      : PeriodicMathChannelBlockDataProviderRepositoryBase<IMathChannel>,
        IPeriodicMathChannelBlockDataProviderRepository
    {
        // NOTE: The providerFactory is responsible for creating unique
        // instances suspect to changes internally.
        private readonly PeriodicMathChannelBlockDataProviderFactory m_periodicChannelBlockDataProviderFactory;

        /// <summary>
        ///   <para>
        ///     Creates a new instance of the
        ///     <see cref="PeriodicMathChannelBlockDataProviderRepository" />
        ///     class.
        ///   </para>
        /// </summary>
        /// <param name="blocks"> The blocks corresponding to the <paramref name="channel" />. </param>
        /// <param name="channel"> The channel the <paramref name="blocks" /> represent. </param>
        /// <param name="inputRepositories">
        ///   A collection of repositories providing access to the data for each of
        ///   the <paramref name="channel" />'s numeric variables.
        /// </param>
        /// <param name="periodicChannelBlockDataProviderFactory">
        ///   A factory responsible for creating unique instances of <see cref="IChannelBlockDataProvider{Double}" />
        ///   for use by the repository.
        /// </param>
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
        /// <param name="interpolatorSelector">
        ///   A selector which provides access to an <see cref="IInterpolator" />
        ///   responsible for interpolating double values from the values of the current block
        ///   and, if applicable, the previous block.
        /// </param>
        /// <param name="calibrationRecordFactory">
        ///   A factory that supports creation of the calibration record.
        /// </param>
        /// <param name="calibrationConstraintCalculator">
        ///   A calibration constraint calculator that defines the minumum and maximum allowed
        ///   for the channel's calibration record.
        /// </param>
        /// <param name="outingDataProvider">
        ///   An outing data provider, if applicable; otherwise, <see langword="null" />.
        /// </param>
        /// <remarks>
        ///   The <paramref name="outingDataProvider" /> must be included when
        ///   the <paramref name="channel" /> is <see cref="IMathChannel.IsRegionDependent" />.
        /// </remarks>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public PeriodicMathChannelBlockDataProviderRepository(
            IEnumerable<IPeriodicMathChannelBlock> blocks, IMathChannel channel,
            IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
            PeriodicMathChannelBlockDataProviderFactory periodicChannelBlockDataProviderFactory,
            IChannelBlockFinder channelBlockFinder,
            Func<IConcurrentWeakReferenceCache<int, IChannelBlockDataProvider<double>>>
                cacheFactory,
            Func<IConcurrentWeakReferenceCache<int, INeighborChannelBlockDataProvider<double>>>
                neighborCacheFactory,
            INeighborChannelBlockDataProviderFactory neighborChannelBlockDataProviderFactory,
            IInterpolatorSelector interpolatorSelector,
            CalibrationRecordFactoryWithUnit calibrationRecordFactory,
            ICalibrationConstraintCalculator calibrationConstraintCalculator,
            IOutingDataProvider? outingDataProvider = null)
            : base(blocks, channel, inputRepositories, channelBlockFinder,
                cacheFactory, neighborCacheFactory, neighborChannelBlockDataProviderFactory,
                interpolatorSelector, calibrationRecordFactory,
                calibrationConstraintCalculator, outingDataProvider)
        {
            // Checked after the base constructor, which has already built the calibration record
            // and interpolator that this factory is later given.
            m_periodicChannelBlockDataProviderFactory
                = periodicChannelBlockDataProviderFactory.ThrowIfNull(
                    nameof(periodicChannelBlockDataProviderFactory));
        }

        /// <inheritdoc />
        protected override IChannelBlockDataProvider<double> CreateChannelBlockDataProvider(
            IPeriodicMathChannelBlock currentBlock, IPeriodicMathChannelBlock previousBlock)
            => m_periodicChannelBlockDataProviderFactory.Invoke(currentBlock, previousBlock,
                MathChannel, CalibratedValueInterpolator, CalibrationRecord, InputRepositories,
                () => GetDataProvider(previousBlock.EndTime)
                    as IPeriodicMathChannelBlockDataProvider,
                OutingDataProvider);
    }
}
