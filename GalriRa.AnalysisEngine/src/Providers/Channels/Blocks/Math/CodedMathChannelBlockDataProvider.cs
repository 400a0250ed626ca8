/*
 * Base for periodic math channel providers whose values are computed in code from input channels.
 * It adds how the previous block's last value is found: it loads that block's last input samples,
 * runs them through TryConvertToSI, then applies the subclass's math at the previous block's end
 * time.
 */
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Services;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
    public abstract class CodedMathChannelBlockDataProvider : PeriodicMathChannelBlockDataProviderBase
    {
        [Obsolete("This class should be instantiated via AutoFac.")]
        protected CodedMathChannelBlockDataProvider(IPeriodicMathChannelBlock channelBlock, IPeriodicMathChannelBlock previousChannelBlock,
            ICodedMathChannel channel, IInterpolator calibratedValueInterpolator, ICalibrator calibrator,
            ICalibrationRecord calibrationRecord, [ValidatedNotNull] IMeasurementFactory measurementFactory,
            IUnitsDatabaseService unitsDatabaseService,
            Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories, 
            IMonotonicSampleFinder<double> monotonicSampleFinder, IOutingDataProvider outingDataProvider = null)
            : base(channelBlock, previousChannelBlock, channel, calibratedValueInterpolator,
                  calibrator, calibrationRecord, measurementFactory, unitsDatabaseService, semaphoreFactory, inputRepositories, monotonicSampleFinder, outingDataProvider)
        {
        }

        protected override async Task<double?> TryLoadPreviousBlockLastSampleAsync(CancellationToken cancellationToken)
        {
            double? lastValue = null;
            // The empty property pattern matches any non-null result, so when no previous input
            // samples are available, lastValue stays null.
            if (await TryLoadPreviousBlockLastInputSamplesAsync(cancellationToken).ConfigureAwait(false) is { } inputMeasurements)
            {
                TryConvertToSI(inputMeasurements);
                // Evaluated at PreviousChannelBlock.EndTime so the value belongs to the last
                // instant of the previous block, and time-dependent math uses that instant.
                lastValue = await ApplyMathAsync(inputMeasurements, PreviousChannelBlock.EndTime, cancellationToken).ConfigureAwait(false);
            }

            return lastValue;
        }
    }
}
