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
    /// Executes the RegionRelative operation on a coded channel block.
    /// </summary>
    public class RegionRelativeMathChannelBlockDataProvider : SingleInputCodedMathChannelBlockDataProvider, IRegionRelativeMathChannelBlockDataProvider
    {
        #region Fields
        /// <summary>
        /// Used only to find the primary time region at a sample time.
        /// </summary>
        private readonly IOutingDataProvider m_outingDataProvider;
        /// <summary>
        /// Set in the constructor but not read in this class.
        /// </summary>
        private readonly IMeasurement<double> m_nullMeasurement;
        /// <summary>
        /// Caches the last region and the input value at its start, so later samples in the same
        /// region skip the async read. It starts with no region, so the first call always reads.
        /// </summary>
        private (ITimeRegion region, double startValue) m_lastObservedTimeRegion = (null, 0);
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="RegionRelativeMathChannelBlockDataProvider"/>.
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
        /// <param name="monotonicSampleFinder"> The <see cref="IMonotonicSampleFinder{TValue}"/> to use, or null to determine automatically if required. </param>
        /// <param name="outingDataProvider"> The <see cref="IOutingDataProvider"/> instance. </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public RegionRelativeMathChannelBlockDataProvider(IPeriodicMathChannelBlock channelBlock,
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
            // The measurement factory is assumed non-null here; the base constructor validates it.
            m_nullMeasurement = measurementFactory.Create<double>(null);
        }
        #endregion

        #region Methods
        protected override async ValueTask<double?> ApplyMathAsync(IMeasurement inputMeasurement, TimeSpan time, CancellationToken cancellationToken)
        {
            inputMeasurement.ThrowIfNull(nameof(inputMeasurement));

            double? result = null;

            if (inputMeasurement.BoxedValue != null)
            {
                // The region is looked up on every call, unlike the proportional provider, which
                // first checks whether the cached region still contains the time.
                var currentRegion = m_outingDataProvider.PrimaryTimeRegions.Value.GetTimeRegionAt(time);

                // Shouldn't be null, because region dependent channels should be on primary outing channel.
                if (currentRegion != null)
                {
                    var (lastObservedRegion, lastObservedStartValue) = m_lastObservedTimeRegion;

                    double startValue;
                    // Reference equality with the cached region reuses its stored start value.
                    if (lastObservedRegion == currentRegion)
                    {
                        startValue = lastObservedStartValue;

                        // Offset from the region's start value, e.g. start 120, value 125.5 gives
                        // 5.5.
                        result = inputMeasurement.AsDouble() - startValue;
                    }
                    else
                    {
                        var regionStart = currentRegion.Start;

                        var startProvider = InputRepository.GetDataProvider(regionStart);

                        // When no input block covers the region start, the result stays null and
                        // the cache is left unchanged.
                        if (startProvider != null)
                        {
                            var rawValue = await startProvider.GetValueAtAsync(regionStart, cancellationToken: cancellationToken).ConfigureAwait(false);
                            startValue = rawValue.AsDouble();

                            // The cache is written only after the read succeeds, so a cancelled
                            // read keeps the earlier region.
                            m_lastObservedTimeRegion = (currentRegion, startValue);

                            result = inputMeasurement.AsDouble() - startValue;
                        }
                    }
                }
            }
            // Null covers a missing input value, a time outside every region and a missing start
            // provider.
            return result;
        }
        #endregion
    }
}
