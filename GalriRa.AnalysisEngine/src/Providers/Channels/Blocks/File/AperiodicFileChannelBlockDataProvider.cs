/*
 * Reads the raw samples of an aperiodic channel block through a channel reader, and leaves
 * calibration, interpolation and searching to the aperiodic base provider it derives from. One
 * override reads every sample of the current block. The other reads only the last sample of the
 * previous block, when there is one, so values can be carried across the block boundary.
 */
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.File;

public class AperiodicFileChannelBlockDataProvider<TRawValue, TCalibratedValue> : AperiodicChannelBlockDataProvider<
    TRawValue, TCalibratedValue, IAperiodicFileChannelBlock>
    where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>
    where TRawValue : struct, IEquatable<TRawValue>
{
    /// <summary>
    /// All dependencies except the channel reader go to the base provider. The reader is kept here,
    /// and it is the only argument this class checks for null.
    /// </summary>
    [Obsolete("Instantiate via Autofac instead")]
    public AperiodicFileChannelBlockDataProvider(IAperiodicFileChannelBlock channelBlock,
                                                 IAperiodicFileChannelBlock previousChannelBlock,
                                                 IChannel channel,
                                                 IChannelReader channelReader,
                                                 IInterpolator calibratedValueInterpolator,
                                                 ICalibrator calibrator,
                                                 ICalibrationRecord calibrationRecord,
                                                 IAperiodicSampleFinder aperiodicSampleFinder,
                                                 IMeasurementFactory measurementFactory,
                                                 IAperiodicSampleFactory aperiodicSampleFactory,
                                                 Func<ISemaphoreSlim> semaphoreFactory,
                                                 IMonotonicSampleFinder<TCalibratedValue> monotonicSampleFinder)

        : base(channelBlock,
               previousChannelBlock,
               channel,
               calibratedValueInterpolator,
               calibrator,
               calibrationRecord,
               aperiodicSampleFinder,
               measurementFactory,
               aperiodicSampleFactory,
               semaphoreFactory,
               monotonicSampleFinder)
    {
        m_channelReader = channelReader ?? throw new ArgumentNullException(nameof(channelReader));
    }

    private readonly IChannelReader m_channelReader;

    /// <summary>
    /// The reader takes a sequence of blocks, so the current block is wrapped in a one-element
    /// array. The reader's task is returned as is, without awaiting it here.
    /// </summary>
    protected override Task<IEnumerable<IAperiodicSample<TRawValue>>> LoadCurrentBlockSamplesAsync(
        CancellationToken cancellationToken)
        => m_channelReader.ReadAperiodicSamplesAsync<TRawValue>(new[] { ChannelBlock }, cancellationToken);

    /// <summary>
    /// Returns null when there is no previous block. Otherwise it reads just the sample at
    /// NumberOfSamples - 1 (index 99 of a 100-sample block, for example) rather than loading the
    /// whole previous block.
    /// </summary>
    protected override async Task<IAperiodicSample<TRawValue>?> TryLoadPreviousBlockLastSampleAsync(
        CancellationToken cancellationToken)
    {
        IAperiodicSample<TRawValue>? previousValue = null;

        if (PreviousChannelBlock != null)
        {
            // ConfigureAwait(false) means the continuation does not need to resume on the caller's
            // context.
            previousValue = await m_channelReader.ReadSingleAperiodicSampleAsync<TRawValue>(
                PreviousChannelBlock,
                PreviousChannelBlock.NumberOfSamples - 1,
                cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        return previousValue;
    }
}
