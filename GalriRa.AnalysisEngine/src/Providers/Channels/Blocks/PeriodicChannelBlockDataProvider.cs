/*
 * Serves calibrated values of a periodically sampled channel block, where sample n sits at the
 * block's start time plus n channel intervals. It maps times to values and values back to times.
 * Derived classes only supply this block's raw samples and the previous block's last raw sample.
 * LoadAsync calibrates both, stores the list, and records the first and last values and whether
 * the sequence never decreases. Lookups call the base LoadSamplesAsync when no samples are held
 * yet, then interpolate inside the block between neighbours, or across the gap from the previous
 * block's last value.
 */
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using Qualefen;
using Qualefen.Data;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks;

/// <summary>
/// Data provider for periodic channel blocks that have calibration <see cref="ICalibrator"/>,
/// calibrating <typeparamref name="TRawValue"/> into <typeparamref name="TCalibratedValue"/>
/// as the samples are loaded.
/// </summary>
/// <typeparam name="TRawValue">
/// Strong value type of the datum - but in its raw form
/// e.g. on disk - before applying the calibration.
/// </typeparam>
/// <typeparam name="TCalibratedValue">The calibrated datum value.</typeparam>
/// <typeparam name="TBlock">Block or block definition type.</typeparam>
public abstract class PeriodicChannelBlockDataProvider<TRawValue, TCalibratedValue, TBlock> :
    ChannelBlockDataProvider<TRawValue, TCalibratedValue, TBlock>,
    IPeriodicChannelBlockDataProvider<TCalibratedValue>
    where TRawValue : struct, IEquatable<TRawValue>
    where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>
    where TBlock : IPeriodicChannelBlock
{
    /// <summary>
    /// Calibrated last sample of the previous block, or null when none was read. It anchors
    /// interpolation for times and values before this block's first sample.
    /// </summary>
    private TCalibratedValue? m_previousBlockLastValue;
    /// <summary>
    /// Set by LoadAsync to whether a previous raw sample was found. It gates cross-block
    /// interpolation in CalculateOutsideBlockCalibratedValueAsync.
    /// </summary>
    private bool m_previousBlockLastHasValues = false;
    /// <summary>
    /// Stays null until LoadAsync runs. Most members use the null-forgiving operator on it, so they
    /// expect loading to have happened first.
    /// </summary>
    private IReadOnlyList<TCalibratedValue>? m_samples = null;
    protected abstract Task<IEnumerable<TRawValue>> LoadCurrentBlockSamplesAsync(
        CancellationToken cancellationToken);
    protected abstract Task<TRawValue?> TryLoadPreviousBlockLastSampleAsync(CancellationToken cancellationToken);
    /// <summary>
    /// -1 marks no index. It matches what MonotonicSampleFinder reports for a missing index and
    /// what GetIndexAtTime returns on overflow.
    /// </summary>
    private const int s_invalidIndex = -1;

    protected PeriodicChannelBlockDataProvider(
        TBlock channelBlock,
        TBlock previousChannelBlock,
        IChannel channel,
        IInterpolator calibratedValueInterpolator,
        ICalibrator calibrator,
        ICalibrationRecord calibrationRecord,
        IMeasurementFactory measurementFactory,
        Func<ISemaphoreSlim> semaphoreFactory,
        IMonotonicSampleFinder<TCalibratedValue> monotonicSampleFinder)
        : base(
              channelBlock,
              previousChannelBlock,
              channel,
              calibratedValueInterpolator,
              calibrator,
              calibrationRecord,
              measurementFactory,
              semaphoreFactory,
              monotonicSampleFinder)
    {
    }
    /// <summary>
    /// Yields nothing until the samples are loaded; after that, each sample is paired with its
    /// computed time and marked Exact. Because this is an iterator, the null check runs when
    /// enumeration starts, not when the property is read.
    /// </summary>
    public override IEnumerable<(TimeSpan time, IMeasurement<TCalibratedValue> value)> Data
    {
        get
        {
            if (m_samples is null)
            {
                yield break;
            }

            for (int index = 0; index < m_samples.Count; index++)
            {
                IMeasurement<TCalibratedValue> calibratedValue =
                    MeasurementFactory.Create<TCalibratedValue>(m_samples[index], MeasurementInferenceType.Exact);
                yield return (GetTimeAtIndex(index), calibratedValue);
            }
        }
    }

    public TimeSpan Interval => ChannelBlock.SamplingInterval;

    /// <summary>
    /// Rejects times outside StartTime..EndTime, then takes one of three paths: an exact sample,
    /// interpolation inside this block, or interpolation from the previous block for earlier times.
    /// An index past the end of the list, or an interpolation that cannot happen, yields a default
    /// value with inference None.
    /// </summary>
    public override async ValueTask<IMeasurement<TCalibratedValue>> GetValueAtAsync(
        TimeSpan time,
        bool interpolateDiscontinuous,
        CancellationToken cancellationToken = default)
    {
        if (StartTime > time || EndTime < time)
        {
            throw new ArgumentOutOfRangeException(nameof(time), $"Must be between {StartTime} and {EndTime} inclusive.");
        }

        if (m_samples is null)
        {
            await LoadSamplesAsync(cancellationToken).ConfigureAwait(false);
        }

        TCalibratedValue? calibratedValue = default;
        MeasurementInferenceType calibratedInferenceType = MeasurementInferenceType.None;

        // Example: with the block starting at 10 s, a 2 s interval and a time of 15 s, integer
        // division of 5 s by 2 s gives index 2. Since 5 s is not a multiple of 2 s, the value is
        // interpolated between index 2 (14 s) and index 3 (16 s).
        if (time >= ChannelBlock.StartTime)
        {
            int index = GetIndexAtTime(time);

            if (index >= 0
                && index < m_samples!.Count)
            {
                bool hasSampleExplicitly = await HasSampleExplicitlyAtTimeAsync(time, cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);

                if (hasSampleExplicitly)
                {
                    calibratedValue = m_samples[index];
                    calibratedInferenceType = MeasurementInferenceType.Exact;
                }
                else
                {
                    (calibratedValue, calibratedInferenceType) =
                    await CalculateWithinBlockCalibratedValueAsync(index, time, cancellationToken)
                        .ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }
        else
        {
            (calibratedValue, calibratedInferenceType) =
                await CalculateOutsideBlockCalibratedValueAsync(interpolateDiscontinuous, time, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        return MeasurementFactory.Create(calibratedValue, calibratedInferenceType);
    }

    /// <summary>
    /// Needs both a previous block value and samples in this block. It interpolates only for
    /// continuous blocks, unless the caller allows discontinuous interpolation. The span runs from
    /// the previous block's end time to this block's start time, with this block's first sample as
    /// the far end, and the inference type tells which of the two cases applied.
    /// </summary>
    protected virtual ValueTask<(TCalibratedValue? CalibratedValue, MeasurementInferenceType InferenceType)>
        CalculateOutsideBlockCalibratedValueAsync(
        bool interpolateDiscontinuous,
        TimeSpan time,
        CancellationToken cancellationToken)
    {
        TCalibratedValue? calibratedValue = default;
        MeasurementInferenceType calibratedInferenceType = MeasurementInferenceType.None;

        if (m_previousBlockLastHasValues && m_samples!.Any())
        {
            if (ChannelBlock.IsContinuous || interpolateDiscontinuous)
            {
                TCalibratedValue next = m_samples![0];
                TimeSpan previousBlockEndTime = PreviousChannelBlock!.EndTime;
                TimeSpan nextBlockStartTime = ChannelBlock.StartTime;

                if (m_previousBlockLastValue.HasValue)
                {
                    calibratedValue = (TCalibratedValue)CalibratedValueInterpolator.Interpolate(
                        m_previousBlockLastValue.Value,
                        next,
                        previousBlockEndTime,
                        nextBlockStartTime,
                        time);
                }

                calibratedInferenceType = ChannelBlock.IsContinuous
                        ? MeasurementInferenceType.Interpolated
                        : MeasurementInferenceType.InterpolatedDiscontinuous;
            }
        }

        return new ValueTask<(TCalibratedValue?, MeasurementInferenceType)>(
            (calibratedValue, calibratedInferenceType));
    }
    /// <summary>
    /// At the last index there is no next sample, so the result is a default value with inference
    /// None rather than the last sample itself.
    /// </summary>
    protected virtual ValueTask<(TCalibratedValue? CalibratedValue, MeasurementInferenceType InferenceType)>
        CalculateWithinBlockCalibratedValueAsync(
        int index,
        TimeSpan time,
        CancellationToken cancellationToken)
    {
        TCalibratedValue? calibratedValue = default;
        MeasurementInferenceType calibratedInferenceType = MeasurementInferenceType.None;

        int nextIndex = index + 1;

        if (nextIndex < m_samples!.Count)
        {
            TCalibratedValue current = m_samples[index];
            TCalibratedValue next = m_samples[nextIndex];

            TimeSpan currentTime = GetTimeAtIndex(index);
            TimeSpan nextTime = GetTimeAtIndex(nextIndex);

            calibratedValue = (TCalibratedValue)CalibratedValueInterpolator.Interpolate(
                current,
                next,
                currentTime,
                nextTime,
                time);

            calibratedInferenceType = MeasurementInferenceType.Interpolated;
        }

        return new ValueTask<(TCalibratedValue?, MeasurementInferenceType)>(
            (calibratedValue, calibratedInferenceType));
    }

    protected TCalibratedValue GetSample(int index) => m_samples![index];

    /// <summary>
    /// The current block's read is started before the previous sample is awaited, so the two reads
    /// can overlap. Monotonic here means non-decreasing: 1, 2, 2, 3 passes and 1, 3, 2 does not.
    /// </summary>
    protected override async Task LoadAsync(CancellationToken cancellationToken)
    {
        Task<IEnumerable<TRawValue>> rawSamples = LoadCurrentBlockSamplesAsync(cancellationToken);

        TRawValue? previousRawValue = await TryLoadPreviousBlockLastSampleAsync(cancellationToken)
            .ConfigureAwait(continueOnCapturedContext: false);

        if (previousRawValue != null)
        {
            m_previousBlockLastValue = (TCalibratedValue)Calibrator.Calibrate(
                previousRawValue!.Value, CalibrationRecord);
        }
        else
        {
            m_previousBlockLastValue = null;
        }

        m_previousBlockLastHasValues = (previousRawValue != null);

        List<TCalibratedValue> samples = new(ChannelBlock.NumberOfSamples);
        TCalibratedValue? previousValue = null;
        bool isMonotonic = true; // until proven otherwise

        IEnumerable<TRawValue> source = await rawSamples
            .ConfigureAwait(continueOnCapturedContext: false);

        foreach (TRawValue rawValue in source)
        {
            TCalibratedValue calibratedValue = (TCalibratedValue)Calibrator.Calibrate(
                rawValue,
                CalibrationRecord);

            samples.Add(calibratedValue); // all raw values

            if (previousValue.HasValue)
            {
                isMonotonic &= (previousValue.Value.CompareTo(calibratedValue) <= 0);
            }

            previousValue = calibratedValue;
        }

        m_samples = samples;
        // With no samples, StartValue and EndValue keep their earlier values while IsMonotonic is
        // still set to true.
        if (m_samples.Count > 0)
        {
            StartValue = m_samples[0];
            EndValue = m_samples[^1];
        }
        IsMonotonic = isMonotonic;
    }

    /// <summary>
    /// True when the offset from the block start is a whole number of channel intervals: 6 s after
    /// the start with a 2 s interval counts, 5 s does not.
    /// </summary>
    public override ValueTask<bool> HasSampleExplicitlyAtTimeAsync(TimeSpan time,
        CancellationToken cancellationToken = default)
        => new((time - ChannelBlock.StartTime).Ticks % Channel.Interval.Ticks == 0);

    /// <summary>
    /// Works only on monotonic blocks. Values at or above StartValue are found by binary search and
    /// give an exact or interpolated sample time. Lower values are placed between the previous
    /// block's end and this block's start when a previous value exists; otherwise the method
    /// throws.
    /// </summary>
    public override async ValueTask<TimeSpan> GetTimeOfAsync(TCalibratedValue value,
        CancellationToken cancellationToken = default)
    {
        if (m_samples is null)
        {
            await LoadSamplesAsync(cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        if (IsMonotonic == false)
        {
            throw new InvalidOperationException("Block is not monotonic.");
        }

        TimeSpan time = TimeSpan.Zero;

        if (value.CompareTo(StartValue) >= 0)
        {
            (int sampleIndex, int previousSampleIndex, MeasurementInferenceType inferenceType) =
            MonotonicSampleFinder.TryFindSample(
                value,
                m_samples!,
                cancellationToken);

            // A value above every sample comes back with inference None and lands in the default
            // branch's exception.
            switch (inferenceType)
            {
                case MeasurementInferenceType.Exact:
                    time = GetTimeAtIndex(sampleIndex);
                    break;

                case MeasurementInferenceType.Interpolated:
                {
                    if (previousSampleIndex != s_invalidIndex)
                    {
                        // This overload maps a value to a time: the two times come first, then
                        // their sample values, then the value to locate.
                        time = CalibratedValueInterpolator.Interpolate(
                            GetTimeAtIndex(previousSampleIndex),
                            GetTimeAtIndex(sampleIndex),
                            m_samples![previousSampleIndex],
                            m_samples![sampleIndex],
                            value);
                    }
                }
                break;

                default:
                    throw new InvalidOperationException($"Unexpected measurement inference type {inferenceType}.");
            }
        }
        else // could be outside this block's range..
        {
            if (m_previousBlockLastValue.HasValue)
            {
                time = CalibratedValueInterpolator.Interpolate(
                    PreviousChannelBlock!.EndTime,
                    ChannelBlock.StartTime,
                    m_previousBlockLastValue.Value,
                    m_samples![0],
                    value);
            }
            else
            {
                throw new ArgumentOutOfRangeException(nameof(value), "value is out of bounds of this block.");
            }
        }

        return time;
    }

    /// <summary>
    /// Searches only the samples between startIndex and endIndex, copied into a slice. Slice
    /// indexes are turned back into block indexes by adding startIndex.
    /// </summary>
    public override async ValueTask<TimeSpan> GetTimeOfAsync(
        TCalibratedValue value,
        ITimeRange timeRange,
        CancellationToken cancellationToken = default)
    {
        if (timeRange is null)
        {
            throw new ArgumentNullException(nameof(timeRange));
        }

        if (m_samples is null)
        {
            await LoadSamplesAsync(cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        int startIndex = 0;
        // A range that starts after the block start is turned into an index by truncating
        // division.
        if (timeRange.Start > ChannelBlock.StartTime)
        {
            startIndex = GetIndexAtTime(timeRange.Start);
        }

        int endIndex = NumberOfSamples - 1;
        if (timeRange.End == EndTime)
        {
            endIndex = GetIndexAtTime(timeRange.End);
        }
        else if (timeRange.End < EndTime)
        {
            endIndex = System.Math.Max(GetIndexAtTime(timeRange.End) + 1, NumberOfSamples);
        }

        TimeSpan time = TimeSpan.Zero;

        // Only a search that starts at the first sample can fall back to the previous block. A
        // range that starts later always searches its slice.
        bool isFromProviderStart = (startIndex == 0);

        if ((isFromProviderStart && value.CompareTo(StartValue) >= 0) || startIndex > 0)
        {
            TCalibratedValue[] localisedSamples = m_samples!
                .Skip(startIndex)
                .Take(endIndex - startIndex + 1)
                .ToArray();

            (int sampleIndex, int previousSampleIndex, MeasurementInferenceType inferenceType) =
            MonotonicSampleFinder.TryFindSample(
                value,
                localisedSamples,
                cancellationToken);

            switch (inferenceType)
            {
                case MeasurementInferenceType.Exact:
                    time = GetTimeAtIndex(sampleIndex + startIndex);
                    break;

                case MeasurementInferenceType.Interpolated:
                {
                    if (previousSampleIndex != s_invalidIndex)
                    {
                        time = CalibratedValueInterpolator.Interpolate(
                            GetTimeAtIndex(startIndex + previousSampleIndex),
                            GetTimeAtIndex(startIndex + sampleIndex),
                            m_samples![startIndex + previousSampleIndex],
                            m_samples![startIndex + sampleIndex],
                            value);
                    }
                }
                break;

                default:
                    throw new InvalidOperationException($"Unexpected measurement inference type {inferenceType}.");
            }
        }
        else if (CanInterpolateWithPreviousBlock(isFromProviderStart,
                                                 value,
                                                 m_previousBlockLastValue))
        {
            // could be outside this block's range..
            time = CalibratedValueInterpolator.Interpolate(
                   PreviousChannelBlock!.EndTime,
                   ChannelBlock.StartTime,
                   m_previousBlockLastValue!.Value,
                   m_samples![0],
                   value);
        }
        else
        {
            throw new ArgumentOutOfRangeException(nameof(value), "value is out of bounds of this block.");
        }

        return time;
    }

    /// <summary>
    /// Sample time is the block start plus index whole channel intervals, so index 3 with a 2 s
    /// interval is 6 s after the start.
    /// </summary>
    protected TimeSpan GetTimeAtIndex(int index)
    {
        TimeSpan intervalDifference = TimeSpan.FromTicks(index * Channel.Interval.Ticks);
        return ChannelBlock.StartTime + intervalDifference;
    }
    /// <summary>
    /// Truncates the offset from the block start to a whole number of intervals. When that count
    /// does not fit in an int, Convert.ToInt32 throws OverflowException, and the method returns -1
    /// instead.
    /// </summary>
    private int GetIndexAtTime(TimeSpan time)
    {
        int index;

        try
        {
            long timeDifference = (time - ChannelBlock.StartTime).Ticks;
            long intervalDifference = Channel.Interval.Ticks;
            long ticks = timeDifference / intervalDifference;
            index = Convert.ToInt32(ticks);
        }
        catch (OverflowException)
        {
            index = s_invalidIndex;
        }

        return index;
    }

    /// <summary>
    /// True only for a search that starts at the block start, for a value below this block's first
    /// value, with a previous block value to interpolate from.
    /// </summary>
    internal bool CanInterpolateWithPreviousBlock(bool isAtStartOrBeforeBlock, TCalibratedValue value, TCalibratedValue? previousBlockLastValue)
        => isAtStartOrBeforeBlock && (value.CompareTo(StartValue!) < 0) && (previousBlockLastValue != null);
}
