using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;
using Qualefen.TimeRegions;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    /// <summary>
    /// Executes the RegionProportional operation on a coded channel block.
    /// </summary>
    public class RegionProportionalMathChannelBlockDataProvider : SingleInputCodedMathChannelBlockDataProvider, IRegionProportionalMathChannelBlockDataProvider
    {
        #region Fields
        /// <summary>
        /// Used only to find the primary time region at a sample time; the base class keeps its own
        /// reference.
        /// </summary>
        private readonly IOutingDataProvider m_outingDataProvider;
        /// <summary>
        /// Caches the last region used and the input values read at its start and end, so samples
        /// in the same region skip the two async reads. It starts with no region, so the first call
        /// always resolves the region and reads both values.
        /// </summary>
        private (ITimeRegion region, double timeAtStart, double timeAtEnd) m_lastObservedTimeRegion = (null, 0, 0);
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="RegionProportionalMathChannelBlockDataProvider"/>.
        /// </summary>
        /// <param name="channelBlock"> The associated <see cref="IPeriodicMathChannelBlock"/>. </param>
        /// <param name="previousChannelBlock"> The channel block of the same channel that precedes <paramref name="channelBlock"/>>. </param>
        /// <param name="channel"> The associated <see cref="IMathChannel"/>. </param>
        /// <param name="calibratedValueInterpolator"> The applicable <see cref="IInterpolator"/>. </param>
        /// <param name="calibrator"> The <see cref="ICalibrator"/> to use for uncalibrated to calibrated data conversions. </param>
        /// <param name="calibrationRecord"> The <see cref="ICalibrationRecord"/> defining the valid range of this channel block. </param>
        /// <param name="measurementFactory"> The <see cref="IMeasurementFactory"/> used to create measurements. </param>
        /// <param name="unitsDatabaseService"> The <see cref="IUnitsDatabaseService"/> used to determine the default unit of a channel. </param>
        /// <param name="semaphoreFactory">An instance of a <see cref="ISemaphoreSlim"/>.</param>
        /// <param name="inputRepositories"> All available, relevant input <see cref="IChannelBlockDataProviderRepository"/>. </param>
        /// <param name="monotonicSampleFinder"> The <see cref="IMonotonicSampleFinder{TValue}"/> to use, or null to determine automatically. </param>
        /// <param name="outingDataProvider"> The <see cref="IOutingDataProvider"/> instance. </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public RegionProportionalMathChannelBlockDataProvider(IPeriodicMathChannelBlock channelBlock,
                                                              IPeriodicMathChannelBlock previousChannelBlock,
                                                              ISingleInputCodedMathChannel channel,
                                                              IInterpolator calibratedValueInterpolator,
                                                              ICalibrator calibrator,
                                                              ICalibrationRecord calibrationRecord,
                                                              IMeasurementFactory measurementFactory,
                                                              IUnitsDatabaseService unitsDatabaseService,
                                                              Func<ISemaphoreSlim> semaphoreFactory,
                                                              IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
                                                              IMonotonicSampleFinder<double> monotonicSampleFinder,
                                                              IOutingDataProvider outingDataProvider)
            : base(channelBlock, previousChannelBlock, channel, calibratedValueInterpolator, calibrator, calibrationRecord, measurementFactory, unitsDatabaseService, semaphoreFactory, inputRepositories, monotonicSampleFinder, outingDataProvider)
        {
            m_outingDataProvider = outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
        }
        #endregion

        #region Methods
        protected override async ValueTask<double?> ApplyMathAsync(IMeasurement inputMeasurement, TimeSpan time, CancellationToken cancellationToken)
        {
            inputMeasurement.ThrowIfNull(nameof(inputMeasurement));

            // A measurement with no value yields no result, not zero, so gaps in the input stay
            // gaps.
            if (inputMeasurement.BoxedValue == null)
                return null;

            // Look for current region in last observed region before checking primary.
            var currentRegion = m_lastObservedTimeRegion.region is { } cachedRegion && cachedRegion.IsWithinRange(time) ? cachedRegion : m_outingDataProvider.PrimaryTimeRegions.Value.GetTimeRegionAt(time);

            // Times outside every primary region give null, because no start and end values exist
            // to scale against.
            if (currentRegion is null)
                return null;

            // The exact boundaries return 0 and 1 without reading input, so they stay exact even
            // when the region's start and end values are equal, which would divide zero by zero.
            if (time == currentRegion.Start)
                return 0;

            if (time == currentRegion.End)
                return 1;

            var measurementValue = inputMeasurement.AsDouble();

            // NaN input passes through as NaN, so it is not confused with a missing value, which
            // is null.
            if (double.IsNaN(measurementValue))
                return double.NaN;

            var (lastObservedRegion, timeAtCurrentRegionStart, timeAtCurrentRegionEnd) = m_lastObservedTimeRegion;

            var currentRegionStartValue = double.NaN;
            var currentRegionEndValue = double.NaN;

            // Reference equality with the cached region reuses the stored start and end values.
            if (lastObservedRegion == currentRegion)
            {
                currentRegionStartValue = timeAtCurrentRegionStart;
                currentRegionEndValue = timeAtCurrentRegionEnd;
            }
            else
            {
                var regionStart = currentRegion.Start;
                var regionEnd = currentRegion.End;

                var regionStartDataProvider = InputRepository.GetDataProvider(regionStart);

                if (regionStartDataProvider != null)
                {
                    // Only a second provider is looked up when the region ends after the start
                    // provider's block does; otherwise one block covers the whole region.
                    var regionEndDataProvider = regionStartDataProvider.EndTime < regionEnd ? InputRepository.GetDataProvider(regionEnd) : regionStartDataProvider;

                    if (regionEndDataProvider is null)
                    {
                        // When no block covers the region end, the last block's end time is used
                        // instead, so a region that runs past the recorded data scales against the
                        // last available value.
                        regionEnd = InputRepository.Blocks[^1].EndTime;
                        regionEndDataProvider = InputRepository.GetDataProvider(regionEnd);
                    }

                    // If either provider is missing, both values stay NaN, the cache is not
                    // updated and the result below is NaN.
                    if (regionEndDataProvider != null)
                    {
                        var timeAtRegionStart = await regionStartDataProvider.GetValueAtAsync(regionStart, cancellationToken: cancellationToken).ConfigureAwait(false);
                        currentRegionStartValue = timeAtRegionStart.AsDouble();

                        var timeAtRegionEnd = await regionEndDataProvider.GetValueAtAsync(regionEnd, cancellationToken: cancellationToken).ConfigureAwait(false);
                        currentRegionEndValue = timeAtRegionEnd.AsDouble();

                        // The cache is written only after both reads succeed, so a cancelled or
                        // failed read leaves the earlier region cached.
                        m_lastObservedTimeRegion = (currentRegion, currentRegionStartValue, currentRegionEndValue);
                    }
                }
            }
            // Position of the value between the region's start and end values, e.g. start 100, end
            // 300, value 150 gives (150 - 100) / (300 - 100) = 0.25. Equal start and end values
            // give an infinity or NaN.
            return (measurementValue - currentRegionStartValue) / (currentRegionEndValue - currentRegionStartValue);
        }
        #endregion
    }
}
