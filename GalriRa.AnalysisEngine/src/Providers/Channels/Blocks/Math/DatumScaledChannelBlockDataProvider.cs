/*
 * Math channel block provider that multiplies its single input value by a time-dependent scaling
 * factor taken from a datum-to-outing-time-region scaling factor provider.
 */
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.DataAccess.Data;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Services;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    public class DatumScaledChannelBlockDataProvider : SingleInputCodedMathChannelBlockDataProvider, IDatumScaledChannelBlockDataProvider
    {
        /// <summary>
        /// The repository that creates this provider passes it in, shares it across all blocks, and
        /// keeps ownership and disposal.
        /// </summary>
        private readonly IDatumToOutingTimeRegionScalingFactorProvider m_datumToOutingTimeRegionScalingFactorProvider;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public DatumScaledChannelBlockDataProvider(IPeriodicMathChannelBlock channelBlock, IPeriodicMathChannelBlock previousChannelBlock, ISingleInputCodedMathChannel channel,
            IInterpolator calibratedValueInterpolator, ICalibrator calibrator, ICalibrationRecord calibrationRecord, IMeasurementFactory measurementFactory, IUnitsDatabaseService unitsDatabaseService,
            Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories, IDatumToOutingTimeRegionScalingFactorProvider datumToOutingTimeRegionScalingFactorProvider, 
            IMonotonicSampleFinder<double> monotonicSampleFinder, IOutingDataProvider outingDataProvider)
            : base(channelBlock, previousChannelBlock, channel, calibratedValueInterpolator, calibrator, calibrationRecord, measurementFactory, unitsDatabaseService, semaphoreFactory, inputRepositories, monotonicSampleFinder, outingDataProvider)
        {
            m_datumToOutingTimeRegionScalingFactorProvider = datumToOutingTimeRegionScalingFactorProvider.ThrowIfNull(nameof(datumToOutingTimeRegionScalingFactorProvider));
        }

        /// <summary>
        /// A null measurement throws before any lookup.
        /// </summary>
        protected override async ValueTask<double?> ApplyMathAsync(IMeasurement inputMeasurement, TimeSpan time, CancellationToken cancellationToken)
        {
            inputMeasurement.ThrowIfNull(nameof(inputMeasurement));
            double scaledValue = inputMeasurement.AsDouble();

            // NaN is returned unchanged without awaiting the factor lookup; every other input
            // yields a non-null scaled value.
            if (!double.IsNaN(scaledValue))
            {
                // The factor is looked up for the time passed in, which for the previous block's
                // last value is that block's end time; for example, input 2.5 with factor 1.2
                // returns 3.0.
                double scalingFactor = await m_datumToOutingTimeRegionScalingFactorProvider.GetScalingFactorAtAsync(time, cancellationToken).ConfigureAwait(false);
                scaledValue *= scalingFactor;
            }

            return scaledValue;
        }
    }
}
