using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.AnalysisEngine.Sessions;
using GalriRa.DataAccess.Data;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    /// <summary>
    /// Calculates how many seconds the current lap is ahead of or behind the datum lap at the same
    /// distance, where the single input channel holds distance. A positive result means the current
    /// lap took longer to reach that distance.
    /// </summary>
    public class TimeDeltaChannelBlockDataProvider : SingleInputCodedMathChannelBlockDataProvider, ITimeDeltaChannelBlockDataProvider
    {
        /// <summary>
        /// Under datum time region calculation, lap boundaries within this tolerance at both ends
        /// count as the same lap.
        /// </summary>
        private static readonly TimeSpan s_datumSameLapTolerance = TimeSpan.FromSeconds(0.1);
        private readonly IDatumChannelDataProvider m_datumChannelDataProvider;
        private readonly Lazy<IAnalysisEngineSession> m_analysisEngineSession;
        private readonly IOutingDataProvider m_outingDataProvider;

        /// <summary>
        /// Last received <see cref="ITimeRegion"/> and current distance.
        /// Because we calculate the distance of the measurements from the start of their particular <see cref="ITimeRegion"/>,
        /// it works while they are the same, and when they aren't, we must load the distance once and cache it here.
        /// </summary>
        private (ITimeRegion TimeRegion, double CurrentDistance) m_lastObservedTimeRegion = (null, default);

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeDeltaChannelBlockDataProvider"/> class.
        /// </summary>
        /// <param name="channelBlock">The <see cref="ChannelBlock"/> for the current block.</param>
        /// <param name="previousChannelBlock">The <see cref="ChannelBlock"/> for the previous block.</param>
        /// <param name="channel">The <see cref="ISingleInputCodedMathChannel"/> this will be providing data for.</param>
        /// <param name="calibratedValueInterpolator">The <see cref="IInterpolator"/> to use.</param>
        /// <param name="calibrator">The <see cref="ICalibrator"/> to use.</param>
        /// <param name="calibrationRecord">The <see cref="ICalibrationRecord"/> to use, which may be null.</param>
        /// <param name="measurementFactory">The <see cref="IMeasurementFactory"/>.</param>
        /// <param name="unitsDatabaseService">The <see cref="IUnitsDatabaseService"/>.</param>
        /// <param name="semaphoreFactory">The <see cref="Func{ResultT}"/> to create <see cref="ISemaphoreSlim"/> instances.</param>
        /// <param name="inputRepositories">A dictionary of <see cref="IChannelBlockDataProviderRepository"/> instances, keyed by
        /// channel block tag name.</param>
        /// <param name="datumChannelDataProvider">The <see cref="IDatumChannelDataProvider"/>.</param>
        /// <param name="monotonicSampleFinder">The <see cref="IMonotonicSampleFinder{SampleT}"/>.</param>
        /// <param name="analysisEngineSession">The <see cref="IAnalysisEngineSession"/>.</param>
        /// <param name="outingDataProvider">The <see cref="IOutingDataProvider"/>.</param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public TimeDeltaChannelBlockDataProvider(
            IPeriodicMathChannelBlock channelBlock,
            IPeriodicMathChannelBlock previousChannelBlock,
            ISingleInputCodedMathChannel channel,
            IInterpolator calibratedValueInterpolator,
            ICalibrator calibrator,
            ICalibrationRecord calibrationRecord,
            IMeasurementFactory measurementFactory,
            IUnitsDatabaseService unitsDatabaseService,
            Func<ISemaphoreSlim> semaphoreFactory,
            IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
            IDatumChannelDataProvider datumChannelDataProvider,
            IMonotonicSampleFinder<double> monotonicSampleFinder,
            Lazy<IAnalysisEngineSession> analysisEngineSession,
            IOutingDataProvider outingDataProvider) : base(
                channelBlock,
                previousChannelBlock,
                channel,
                calibratedValueInterpolator,
                calibrator,
                calibrationRecord,
                measurementFactory,
                unitsDatabaseService,
                semaphoreFactory,
                inputRepositories,
                monotonicSampleFinder,
                outingDataProvider)
        {
            m_datumChannelDataProvider = datumChannelDataProvider.ThrowIfNull(nameof(datumChannelDataProvider));
            m_analysisEngineSession = analysisEngineSession.ThrowIfNull(nameof(analysisEngineSession));
            m_outingDataProvider = outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
        }

        protected override async ValueTask<double?> ApplyMathAsync(
            IMeasurement inputMeasurement,
            TimeSpan time,
            CancellationToken cancellationToken)
        {
            inputMeasurement.ThrowIfNull(nameof(inputMeasurement));

            // If the datum channel is not loaded yet, don't bother looking up time regions.
            double? timeDelta = null;
            // Bails out before any time region work when the datum channel has no double data yet
            // or the input measurement carries no value.
            if (!(m_datumChannelDataProvider.ChannelDataProvider is IChannelDataProvider<double>) ||
                inputMeasurement.BoxedValue is null)
            {
                return null;
            }

            IOutingDataSpan? datumDataSpan = m_datumChannelDataProvider.ActiveDataSpan.Value;
            if (datumDataSpan?.HasChannelDataDomain == true)
            {
                IChannelDataDomain? datumChannelDataDomain = datumDataSpan.ChannelDataDomain.Value;
                if (datumChannelDataDomain is not null)
                {
                    // A time with no primary time region yields a null result.
                    ITimeRegion currentRegion = m_outingDataProvider.PrimaryTimeRegions.Value.GetTimeRegionAt(time);
                    if (currentRegion is not null)
                    {
                        ITimeRange? datumTimeRange = datumDataSpan.Range.Value;
                        if (datumTimeRange is not null)
                        {
                            // Comparing a lap with itself must give exactly zero and not a value
                            // bent by interpolation, so this check comes before any distance
                            // lookup.
                            if (datumDataSpan.ContainsOuting(m_outingDataProvider.Outing) && IsSameLap(datumTimeRange, currentRegion))
                            {
                                // Same lap, so there is no time delta.
                                timeDelta = 0.0;
                            }
                            else
                            {
                                ( ITimeRegion TimeRegion, double CurrentDistance ) =
                                    m_lastObservedTimeRegion;
                                double distanceAtCurrentRegionStart;
                                // Reference equality on the region, so the cached start distance
                                // is only reused while samples stay in the same region.
                                if (TimeRegion == currentRegion)
                                {
                                    distanceAtCurrentRegionStart = CurrentDistance;
                                }
                                else
                                {
                                    // Need to calculate and store distance of start of current time region in datum
                                    // channel.
                                    TimeSpan timeAtCurrentRegionStart = currentRegion.Start;
                                    IChannelBlockDataProvider? blockDataProvider =
                                        InputRepository.GetDataProvider(timeAtCurrentRegionStart);
                                    if (blockDataProvider is not null)
                                    {
                                        IMeasurement currentMeasurement =
                                            await blockDataProvider.GetValueAtAsync(
                                                timeAtCurrentRegionStart,
                                                true,
                                                cancellationToken)
                                                .ConfigureAwait(continueOnCapturedContext: false);
                                        distanceAtCurrentRegionStart = currentMeasurement.AsDouble();
                                        // Only a successful lookup is cached; a missing provider
                                        // gives NaN and is retried on the next call.
                                        m_lastObservedTimeRegion = (currentRegion, distanceAtCurrentRegionStart);
                                    }
                                    else
                                    {
                                        // NaN marks an unknown start distance, and the lookup
                                        // below is skipped so the result stays null.
                                        distanceAtCurrentRegionStart = double.NaN;
                                    }
                                }

                                if (!double.IsNaN(distanceAtCurrentRegionStart))
                                {
                                    // Make sure the datum channel data is loaded.
                                    await datumChannelDataDomain.EnsureLoadedAsync(cancellationToken)
                                        .ConfigureAwait(continueOnCapturedContext: false);
                                    IRange? datumRange = datumChannelDataDomain.Range.Value;
                                    if (datumRange is not null)
                                    {
                                        TimeSpan timeAtCurrentRegionStart = currentRegion.Start;
                                        double distanceDelta = inputMeasurement.AsDouble() - distanceAtCurrentRegionStart;
                                        // Maps distance into the datum lap, for example current
                                        // 1250 m with region start 1000 m and datum minimum 20 m
                                        // gives a target of 270 m.
                                        double targetDistance = datumRange.Minimum + distanceDelta;
                                        (bool timestampFound, TimeSpan datumTime) =
                                            await datumChannelDataDomain.TryGetTimestampForAsync(
                                                targetDistance,
                                                cancellationToken: cancellationToken)
                                                .ConfigureAwait(continueOnCapturedContext: false);
                                        // A distance outside the datum data gives a null result,
                                        // not zero.
                                        if (timestampFound)
                                        {
                                            TimeSpan currentCurrentRegionElapsed = time - timeAtCurrentRegionStart;
                                            TimeSpan datumOffset = datumTime - datumTimeRange.Start;
                                            // Elapsed time in the current region minus elapsed
                                            // time in the datum lap at the same distance, for
                                            // example 12.4 s minus 12.1 s gives 0.3.
                                            timeDelta = (currentCurrentRegionElapsed - datumOffset).TotalSeconds;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return timeDelta;
        }

        /// <summary>
        /// How laps are compared depends on the session's time region calculation mode, which is
        /// read on every call.
        /// </summary>
        private bool IsSameLap(ITimeRange datumTimeRange, ITimeRange currentTimeRange)
        {
            var isSameLap = false;
            AnalysisTimeRegionCalculationMode timeRegionCalculationMode =
                m_analysisEngineSession.Value.AnalysisDataProvider.TimeRegionCalculationMode.Value;
            if (timeRegionCalculationMode == AnalysisTimeRegionCalculationMode.Datum)
            {
                // We're using datum times, so we specifically need to compare start times, as we're loading data from
                // one lap to another. It's no good if the event start time is later than the datum lap start time,
                // for example, as the time ranges may match from event start until the end of the event, but this
                // doesn't mean we can simply drop the data on the events timeline.
                TimeSpan startDifference = (datumTimeRange.Start - currentTimeRange.Start).Duration();
                // The end is only checked once the starts agree, and both must fall within
                // tolerance.
                if (startDifference <= s_datumSameLapTolerance)
                {
                    TimeSpan endDifference = (datumTimeRange.End - currentTimeRange.End).Duration();
                    isSameLap = endDifference <= s_datumSameLapTolerance;
                }
            }
            else
            {
                // We're using event times, so the data is already loaded for whatever result we're looking at.
                isSameLap = datumTimeRange.Equals(currentTimeRange);
            }

            return isSameLap;
        }
    }
}
