/*
 * Computes one block of a periodic math channel and supplies the value that the block carries over
 * from the block before it. For a cumulative channel, the chain of earlier block providers is
 * walked back to its start, unloaded blocks are loaded oldest first, and the previous block's
 * value at its end time is read. Otherwise, the previous block's last input samples are fetched,
 * converted to SI when required, and run through the channel's formula. Earlier providers are
 * resolved on demand, and only when a previous channel block exists.
 */
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.DataAccess.Data;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;

public class PeriodicMathChannelBlockDataProvider : PeriodicMathChannelBlockDataProviderBase, IPeriodicMathChannelBlockDataProvider
{
    /// <summary>
    /// One shared `Lazy` that yields null, used by every block without a predecessor so that
    /// `PreviousBlockProvider` returns null.
    /// </summary>
    private static readonly Lazy<IPeriodicMathChannelBlockDataProvider> s_nullPreviousBlockProvider
        = new(() => null);
    private readonly Lazy<IPeriodicMathChannelBlockDataProvider> m_previousBlockProvider;

    [Obsolete("This class should be instantiated via AutoFac.")]
    public PeriodicMathChannelBlockDataProvider(
        IPeriodicMathChannelBlock channelBlock,
        IPeriodicMathChannelBlock previousChannelBlock,
        IMathChannel channel,
        IInterpolator calibratedValueInterpolator,
        ICalibrator calibrator,
        ICalibrationRecord calibrationRecord,
        IMeasurementFactory measurementFactory,
        IUnitsDatabaseService unitsDatabaseService,
        Func<ISemaphoreSlim> semaphoreFactory,
        IReadOnlyDictionary<string, IChannelBlockDataProviderRepository> inputRepositories,
        Func<IPeriodicMathChannelBlockDataProvider> previousBlockProvider,
        IMonotonicSampleFinder<double> monotonicSampleFinder)
        : base(channelBlock,
               previousChannelBlock,
               channel,
               calibratedValueInterpolator,
               calibrator,
               calibrationRecord,
               measurementFactory,
               unitsDatabaseService,
               semaphoreFactory,
               inputRepositories,
               monotonicSampleFinder)
    {
        if (previousChannelBlock is not null)
        {
            previousBlockProvider.ThrowIfNull(nameof(previousBlockProvider));
            // The factory is wrapped in a `Lazy`, so it runs on the first access of
            // `PreviousBlockProvider` and at most once, and its result is cached.
            m_previousBlockProvider = new(() => previousBlockProvider());
        }
        else
        {
            m_previousBlockProvider = s_nullPreviousBlockProvider;
        }
    }

    public IPeriodicMathChannelBlockDataProvider PreviousBlockProvider => m_previousBlockProvider.Value;
    /// <summary>
    /// Returns null when there is no carried-over value: a cumulative channel without a previous
    /// block, or no previous input samples.
    /// </summary>
    protected override async Task<double?> TryLoadPreviousBlockLastSampleAsync(CancellationToken cancellationToken)
    {
        double? lastValue = null;

        if (MathChannel.IsCumulative && PreviousChannelBlock is not null)
        {
            // The walk goes from newest to oldest and pushes each unloaded block. Enumerating the
            // stack pops in reverse, so with blocks A←B←C loading from C, B and A are pushed and A
            // is loaded before B.
            var unloadedPreviousBlocks = new Stack<IPeriodicMathChannelBlockDataProvider>();
            var block = PreviousBlockProvider;
            while (block is not null)
            {
                if (!block.AreSamplesLoaded)
                {
                    unloadedPreviousBlocks.Push(block);
                }
                block = block.PreviousBlockProvider;
            }

            foreach (var unloadedBlock in unloadedPreviousBlocks)
            {
                // The flag is read again just before each load instead of relying on the state
                // seen during the walk.
                if (!unloadedBlock.AreSamplesLoaded)
                {
                    await unloadedBlock.LoadSamplesAsync(cancellationToken).ConfigureAwait(false);
                }
            }

            // The previous block's end time gives its final cumulative value, and a null value
            // stays null.
            var measurement = await PreviousBlockProvider.GetValueAtAsync(PreviousChannelBlock.EndTime, true, cancellationToken).ConfigureAwait(false);
            lastValue = measurement.Value;
        }
        else
        {
            var inputMeasurements = await TryLoadPreviousBlockLastInputSamplesAsync(cancellationToken).ConfigureAwait(false);
            if (inputMeasurements is not null)
            {
                // Inputs are converted to SI before the formula only when the base class reports
                // that it needs this.
                if (RequireSIConversions)
                {
                    TryConvertToSI(inputMeasurements);
                }

                lastValue = await ApplyMathAsync(inputMeasurements, PreviousChannelBlock.EndTime, cancellationToken).ConfigureAwait(false);
            }
        }

        return lastValue;
    }

    /// <summary>
    /// The formula runs synchronously over the input measurements, and its result is wrapped
    /// without any asynchronous work.
    /// </summary>
    protected override ValueTask<double?> ApplyMathAsync(IMeasurement[] inputMeasurements, TimeSpan time, CancellationToken cancellationToken)
        => new ValueTask<double?>(MathChannel.MathCalculation(inputMeasurements));
}
