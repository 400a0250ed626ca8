namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
    using System;
    using System.Collections.Generic;
    using Calculators;
    using Qualefen.Caching;
    using DataAccess.Data;
    using Interpolation;
    using MathChannels;
    using Providers.Channels.Blocks.Math;
    using Providers.Outing;

    /// <summary>
    /// An abstract math channel data provider repository base class.
    /// </summary>
    /// <typeparam name="TMathChannel">
    ///   The type of the math channel.
    /// </typeparam>
    public abstract class InvalidatablePeriodicMathChannelBlockDataProviderRepositoryBase<
        TMathChannel> : PeriodicMathChannelBlockDataProviderRepositoryBase<TMathChannel>,
        IInvalidatable where TMathChannel : IMathChannel
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InvalidatablePeriodicMathChannelBlockDataProviderRepositoryBase{TMathChannel}"/> class.
        /// </summary>
        /// <param name="blocks">
        ///   The blocks corresponding to the <paramref name="channel" />.
        /// </param>
        /// <param name="channel">
        ///   The channel the <paramref name="blocks" /> represent.
        /// </param>
        /// <param name="inputRepositories">
        ///   A collection of repositories providing access to the data for each of
        ///   the <paramref name="channel"/>'s numeric variables.
        /// </param>
        /// <param name="channelBlockFinder">
        ///   A provider for locating blocks over a specific range.
        /// </param>
        /// <param name="cacheFactory">
        ///   A factory responsible for creating new cache instances for tracking and directing
        ///   use of data providers.
        /// </param>
        /// <param name="neighborCacheFactory">
        ///   A factory responsible for creating new cache instances for tracking and directing
        ///   use of neighbor block data providers.
        /// </param>
        /// <param name="neighborChannelBlockDataProviderFactory">
        ///   A factory supporting creation of channel block data providers being used as neighbors.
        /// </param>
        /// <param name="interpolatorSelector">
        ///   A selector which provides access to an <see cref="IInterpolator"/>
        ///   responsible for interpolating double values from the values of the current
        ///   block and, if applicable, the previous block.
        /// </param>
        /// <param name="calibrationRecordFactory">
        ///   A factory that supports creation of the calibration record.
        /// </param>
        /// <param name="calibrationConstraintCalculator">
        ///   A calibration constraint calculator that defines the minumum and maximum
        ///   allowed for the channel's calibration record.
        /// </param>
        /// <param name="outingDataProvider">
        ///   An outing data provider, if applicable; otherwise, <see langword="null"/>.
        /// </param>
        /// <remarks>
        ///   The <paramref name="outingDataProvider"/> must be included when
        ///   the <paramref name="channel"/> is <see cref="IMathChannel.IsRegionDependent"/>.
        /// </remarks>
        protected InvalidatablePeriodicMathChannelBlockDataProviderRepositoryBase(
            IEnumerable<IPeriodicMathChannelBlock> blocks, TMathChannel channel,
          IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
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
          : base(blocks, channel, inputRepositories, channelBlockFinder, cacheFactory,
              neighborCacheFactory, neighborChannelBlockDataProviderFactory, interpolatorSelector,
              calibrationRecordFactory, calibrationConstraintCalculator, outingDataProvider)
        {
        }

        /// <inheritdoc />
        public event EventHandler? Invalidated;

        /// <inheritdoc />
        protected override void Reset()
        {
            // The base reset runs first, so handlers of Invalidated see the repository already
            // reset.
            base.Reset();

            // Subscribers are notified on every reset, including resets with no handlers, where
            // this does nothing.
            Invalidated?.Invoke(this, EventArgs.Empty);
        }
    }
}
