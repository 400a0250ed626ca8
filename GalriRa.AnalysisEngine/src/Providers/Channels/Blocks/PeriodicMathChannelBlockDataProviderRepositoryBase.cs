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
    ///   An abstract math channel data provider repository base class.
    /// </summary>
    /// <typeparam name="TMathChannel">
    ///   The type of the math channel.
    /// </typeparam>
    public abstract class PeriodicMathChannelBlockDataProviderRepositoryBase<TMathChannel>
      : ChannelBlockDataProviderRepository<IPeriodicMathChannelBlock, double>,
        IPeriodicMathChannelBlockDataProviderRepository
      where TMathChannel : IMathChannel
    {
        /// <summary>
        ///   Initializes a new instance of the
        ///   <see cref="PeriodicMathChannelBlockDataProviderRepositoryBase{TMathChannel}"/> class.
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
        protected PeriodicMathChannelBlockDataProviderRepositoryBase(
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
          : base(blocks, channel, channelBlockFinder, cacheFactory,
              neighborCacheFactory, neighborChannelBlockDataProviderFactory)
        {
            // The calculator is used only in this constructor and is not kept.
            calibrationConstraintCalculator.ThrowIfNull(nameof(calibrationConstraintCalculator));
            // Of the checked arguments, only the input repositories are stored; the selector and
            // record factory are used once here.
            InputRepositories = inputRepositories.ThrowIfNull(nameof(inputRepositories));
            interpolatorSelector.ThrowIfNull(nameof(interpolatorSelector));
            calibrationRecordFactory.ThrowIfNull(nameof(calibrationRecordFactory));

            // The min and max from the channel's tag and unit set the calibration record's range,
            // which in turn bounds the interpolator.
            var (min, max) = calibrationConstraintCalculator.Calculate(
                channel.Tag, channel.UnitTag);

            // The calibration record is built once per repository and shared by every block
            // provider it creates.
            CalibrationRecord = calibrationRecordFactory.Invoke(channel.Gain, channel.Offset,
                channel.CalibratedDataType, channel.UnitTag, min, max);

            // The interpolator depends on the calibration record, so the record must be created
            // first.
            CalibratedValueInterpolator = interpolatorSelector.Select(channel.InterpolationMode,
                channel.CalibratedDataType, CalibrationRecord.Min, CalibrationRecord.Max);

            MathChannel = channel;

            // An outing provider is required only for region-dependent channels; otherwise one
            // given is ignored and OutingDataProvider stays null.
            if (MathChannel.IsRegionDependent)
            {
                OutingDataProvider = outingDataProvider
                    ?? throw new ArgumentNullException(nameof(outingDataProvider),
                        "outingDataProvider must be supplied for region dependent math channels.");
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IPeriodicMathChannelBlock> IChannelBlockProvider<IPeriodicMathChannelBlock>.Blocks
          => Blocks;

        /// <summary>
        ///   Gets the repositories providing access to the data for each of the channel's numeric variables.
        /// </summary>
        protected IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> InputRepositories { get; }

        /// <summary>
        ///   Gets the interpolator used for the calibrated values of the channel.
        /// </summary>
        protected IInterpolator CalibratedValueInterpolator { get; }

        /// <summary>
        ///   Gets the calibration record of the channel.
        /// </summary>
        protected ICalibrationRecord CalibrationRecord { get; }

        /// <summary>
        ///   Gets the math channel the blocks represent.
        /// </summary>
        protected TMathChannel MathChannel { get; }

        /// <summary>
        ///   Gets the outing data provider, if applicable; otherwise, <see langword="null"/>.
        /// </summary>
        protected IOutingDataProvider? OutingDataProvider { get; }
    }
}
