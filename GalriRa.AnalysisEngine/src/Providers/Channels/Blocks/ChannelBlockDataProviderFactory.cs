/*
 * Builds the data provider for one block of a channel. Create validates its inputs, gets the
 * channel's min/max constraint and builds a calibration record from the channel's gain, offset,
 * data type and unit. It then picks an interpolator bounded by that record and hands everything to
 * the subclass's CreateBlock. Subclasses get the remaining shared services (measurement factory,
 * calibrator, semaphore factory, monotonic sample finder factory) through protected properties.
 */
using GalriRa.AnalysisEngine.Calculators;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;
using Qualefen.Threading;
using System;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	public abstract class ChannelBlockDataProviderFactory<TChannelBlockType>
		where TChannelBlockType : IChannelBlock
	{
		#region Fields

		/// <summary>
		/// Private, so only Create uses these three. Subclasses receive their results (the
		/// interpolator and calibration record) as CreateBlock arguments instead.
		/// </summary>
		private readonly IInterpolatorSelector m_interpolatorSelector;
		private readonly CalibrationRecordFactoryWithUnit m_calibrationRecordFactory;
		private readonly ICalibrationConstraintCalculator m_calibrationConstraintCalculator;

		#endregion // Fields

		#region Properties

        /// <summary>
        /// Exposed to subclasses for use inside CreateBlock; the base class itself never reads
        /// them.
        /// </summary>
        protected IMeasurementFactory MeasurementFactory { get; }
		protected ICalibrator Calibrator { get; }
		protected Func<ISemaphoreSlim> SemaphoreFactory { get; }
		protected MonotonicSampleFinderFactory MonotonicSampleFinderFactory { get; }

		#endregion // Properties

		#region Constructors

        /// <summary>
        /// Every dependency is null-checked with ThrowIfNull, so a constructed factory never holds
        /// a null service.
        /// </summary>
        protected ChannelBlockDataProviderFactory(IInterpolatorSelector interpolatorSelector, ICalibrator calibrator, IMeasurementFactory measurementFactory, CalibrationRecordFactoryWithUnit calibrationRecordFactory, Func<ISemaphoreSlim> semaphoreFactory, MonotonicSampleFinderFactory monotonicSampleFinderFactory, ICalibrationConstraintCalculator calibrationConstraintCalculator)
        {
            m_interpolatorSelector = interpolatorSelector.ThrowIfNull(nameof(interpolatorSelector));
            Calibrator = calibrator.ThrowIfNull(nameof(calibrator));
            MeasurementFactory = measurementFactory.ThrowIfNull(nameof(measurementFactory));
            m_calibrationRecordFactory = calibrationRecordFactory.ThrowIfNull(nameof(calibrationRecordFactory));
            SemaphoreFactory = semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory));
            this.MonotonicSampleFinderFactory = monotonicSampleFinderFactory.ThrowIfNull(nameof(monotonicSampleFinderFactory));
            m_calibrationConstraintCalculator = calibrationConstraintCalculator.ThrowIfNull(nameof(calibrationConstraintCalculator));
        }

		#endregion // Constructors

		#region Methods

		public IChannelBlockDataProvider Create(TChannelBlockType channelBlock, TChannelBlockType previousBlock, IChannel channel, IChannelReader channelReader)
		{
            // previousBlock is deliberately not checked: the repository passes default(TBlock) for
            // the first block, which has no predecessor.
            channelBlock.ThrowIfNull(nameof(channelBlock));
            channel.ThrowIfNull(nameof(channel));
            channelReader.ThrowIfNull(nameof(channelReader));

            // Order matters: the constraint feeds the calibration record, and the interpolator is
            // selected from the record's Min/Max rather than the raw min/max, so it is bounded by
            // whatever range the record ends up holding.
            var (min, max) = m_calibrationConstraintCalculator.Calculate(channel.Tag, channel.UnitTag);
			var calibrationRecord = m_calibrationRecordFactory(channel.Gain, channel.Offset, channel.CalibratedDataType, channel.UnitTag, min, max);
			var interpolator = m_interpolatorSelector.Select(channel.InterpolationMode, channel.CalibratedDataType, calibrationRecord.Min, calibrationRecord.Max);

			return CreateBlock(channelBlock, previousBlock, channel, interpolator, calibrationRecord, channelReader);
        }

		/// <summary>
		/// Receives the already-built interpolator and calibration record; implementations only
		/// assemble the block-specific provider.
		/// </summary>
		protected abstract IChannelBlockDataProvider CreateBlock(TChannelBlockType channelBlock, TChannelBlockType previousBlock, IChannel channel, IInterpolator calibratedValueInterpolator, ICalibrationRecord calibrationRecord, IChannelReader channelReader);

		#endregion // Methods
	}
}
