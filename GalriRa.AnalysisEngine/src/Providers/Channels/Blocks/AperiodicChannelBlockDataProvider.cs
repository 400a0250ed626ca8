using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;

using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks;

/// <summary>
/// Represents a set of channel data for a specific block that ends in an ordered list of values.
/// </summary>
/// <typeparam name="TRawValue">The type of the channel's raw values.</typeparam>
/// <typeparam name="TCalibratedValue">The type of the channel's calibrated values.</typeparam>
/// <typeparam name="TBlock">The block type the channel data object stores chunks of.</typeparam>
public abstract class AperiodicChannelBlockDataProvider<TRawValue, TCalibratedValue, TBlock>
    : ChannelBlockDataProvider<TRawValue, TCalibratedValue, TBlock>, IAperiodicChannelBlockDataProvider<TCalibratedValue>
    where TBlock : IAperiodicChannelBlock
    where TRawValue : struct, IEquatable<TRawValue>
    where TCalibratedValue : struct, IComparable<TCalibratedValue>, IEquatable<TCalibratedValue>
{
    #region Private Fields

    /// <summary>
    /// Stays null until LoadAsync has run and the loaded data was non-null; every query tests it
    /// first and triggers LoadSamplesAsync.
    /// </summary>
    private IReadOnlyList<IAperiodicSample<TCalibratedValue>> m_samples;
    /// <summary>
    /// Built in the same pass as the samples so HasSampleExplicitlyAtTimeAsync can test for an
    /// exact timestamp without searching the list.
    /// </summary>
    private HashSet<TimeSpan> m_timeStamps;
    /// <summary>
    /// Calibrated last sample of the previous block; lets queries between this block's StartTime
    /// and its first sample interpolate across the block boundary. Null for the first block of a
    /// channel.
    /// </summary>
    private IAperiodicSample<TCalibratedValue> m_previousBlockLastSample;

    private readonly IAperiodicSampleFinder m_aperiodicSampleFinder;
    private readonly IAperiodicSampleFactory m_aperiodicSampleFactory;
    private readonly IMeasurement<TCalibratedValue> m_nullMeasurement;

    #endregion

    #region Private Fields

    private const Int32 s_invalidIndex = -1;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AperiodicChannelBlockDataProvider{TRawValue, TCalibratedValue, TBlock}"/> class.
    /// </summary>
    /// <param name="channelBlock">The channel block containing the data.</param>
    /// <param name="previousChannelBlock">The previous channel block containing the data or null if loading the first block of a channel.</param>
    /// <param name="channel">The channel the data is referring to.</param>
    /// <param name="calibratedValueInterpolator">The interpolator of calibrated values to use.</param>
    /// <param name="calibrator">The calibrator to use.</param>
    /// <param name="calibrationRecord">The calibration record to use.</param>
    /// <param name="aperiodicSampleFinder">The sample time interpolator to use.</param>
    /// <param name="measurementFactory">The measurement factory to use.</param>
    /// <param name="aperiodicSampleFactory">The factory to use for the create aperiodic samples.</param>
    /// <param name="semaphoreFactory">The factory to use to create a semaphore for use when loading aysync.</param>
    /// <param name="monotonicSampleFinder">The interpolator of sample values to use.</param>
    [Obsolete("This class should be instantiated via AutoFac.")]
    protected AperiodicChannelBlockDataProvider(TBlock channelBlock, TBlock previousChannelBlock, IChannel channel,
        IInterpolator calibratedValueInterpolator, ICalibrator calibrator, ICalibrationRecord calibrationRecord,
        IAperiodicSampleFinder aperiodicSampleFinder, IMeasurementFactory measurementFactory,
        IAperiodicSampleFactory aperiodicSampleFactory, Func<ISemaphoreSlim> semaphoreFactory,
        IMonotonicSampleFinder<TCalibratedValue> monotonicSampleFinder)
        : base(channelBlock, previousChannelBlock, channel, calibratedValueInterpolator, calibrator,
        calibrationRecord, measurementFactory, semaphoreFactory, monotonicSampleFinder)
    {
        m_aperiodicSampleFinder = aperiodicSampleFinder.ThrowIfNull(nameof(aperiodicSampleFinder));
        m_aperiodicSampleFactory = aperiodicSampleFactory.ThrowIfNull(nameof(aperiodicSampleFactory));

        // Returned for any query that finds no sample, so callers get a measurement carrying no
        // value instead of null.
        m_nullMeasurement = MeasurementFactory.Create<TCalibratedValue>(null, MeasurementInferenceType.None);
    }

    #endregion

    #region Public Methods

    /// <inheritdoc/>
    public async ValueTask<(IMeasurement<TCalibratedValue> previousValue, TimeSpan previousTime, IMeasurement<TCalibratedValue> closestValue, TimeSpan closestTime)>
        TryGetClosestValuesAsync(TimeSpan time, CancellationToken cancellationToken = default)
    {
        if (m_samples == null)
        {
            await LoadSamplesAsync(cancellationToken).ConfigureAwait(false);
        }

        // The inference result is not used here; only the two indices decide what is returned.
        var (index, previousIndex, inference) = m_aperiodicSampleFinder.TryFindSamples(time, m_samples, cancellationToken);

        IMeasurement<TCalibratedValue> value = m_nullMeasurement;
        IMeasurement<TCalibratedValue> previousValue = m_nullMeasurement;

        TimeSpan previousTime = TimeSpan.Zero;
        TimeSpan closestTime = TimeSpan.Zero;

        IAperiodicSample<TCalibratedValue> previousSample = null;

        // A negative index means no sample was found; the result then keeps null measurements and
        // zero times.
        if (index >= 0)
        {
            IAperiodicSample<TCalibratedValue> sample = m_samples[index];
            closestTime = sample.Timestamp;

            value = MeasurementFactory.Create<TCalibratedValue>(sample.Value, MeasurementInferenceType.Exact);

            // With no earlier sample in this block, the previous block's last sample is used, so
            // the first sample of a block still has a predecessor.
            if (previousIndex > -1)
            {
                previousSample = m_samples[previousIndex];
            }
            else if (m_previousBlockLastSample != null)
            {
                previousSample = m_previousBlockLastSample;
            }

            if (previousSample != null)
            {
                previousValue = MeasurementFactory.Create<TCalibratedValue>(previousSample.Value, MeasurementInferenceType.Exact);
                previousTime = previousSample.Timestamp;
            }
        }

        return (previousValue, previousTime, value, closestTime);
    }

    /// <inheritdoc/>
    public override async ValueTask<IMeasurement<TCalibratedValue>> GetValueAtAsync(TimeSpan time, 
        Boolean interpolateDiscontinuous = true, CancellationToken cancellationToken = default)
    {
        // StartTime is one tick after the previous block's EndTime, so the valid range may begin
        // before this block's own first sample.
        if (StartTime > time || EndTime < time)
        {
            throw new ArgumentOutOfRangeException(nameof(time), $"Must be between {StartTime} and {EndTime} inclusive.");
        }

        if (m_samples == null)
        {
            await LoadSamplesAsync(cancellationToken).ConfigureAwait(false);
        }

        TCalibratedValue? calibratedValue = null;
        MeasurementInferenceType inference = MeasurementInferenceType.None;

        // Times from ChannelBlock.StartTime onward are resolved within this block's samples.
        // Earlier times, or an empty sample list, take the cross-block path below.
        if (m_samples.Any() && time >= ChannelBlock.StartTime)
        {
            var (index, previousIndex, indexInference) = m_aperiodicSampleFinder.TryFindSamples(time, m_samples, cancellationToken);

            if (index != s_invalidIndex)
            {
                IAperiodicSample<TCalibratedValue> sample = m_samples[index];

                switch (indexInference)
                {
                    case MeasurementInferenceType.Exact:
                        calibratedValue = sample.Value;
                        break;

                    case MeasurementInferenceType.Interpolated:
                        // Interpolating needs a sample on each side; without one the value stays
                        // null but the Interpolated inference is still reported.
                        if (previousIndex != s_invalidIndex)
                        {
                            IAperiodicSample<TCalibratedValue> previousSample = m_samples[previousIndex];
                            calibratedValue = (TCalibratedValue)CalibratedValueInterpolator.Interpolate(previousSample.Value, sample.Value, previousSample.Timestamp, sample.Timestamp, time);
                        }
                        break;

                    default:
                    case MeasurementInferenceType.None:
                        calibratedValue = null;
                        break;
                }

                // The finder's inference is reported even when no value could be produced.
                inference = indexInference;
            }
        }
        else
        {
            if (m_previousBlockLastSample != null)
            {
                // With no samples, FirstOrDefault yields null, so the result has no value and
                // inference None.
                IAperiodicSample<TCalibratedValue> sample = m_samples.FirstOrDefault();

                if (sample != null)
                {
                    // Linear between the previous block's last sample and this block's first. For
                    // example, values 10 at 4 s and 20 at 6 s give 15 at 5 s.
                    calibratedValue = (TCalibratedValue)CalibratedValueInterpolator.Interpolate(m_previousBlockLastSample.Value,
                        sample.Value, m_previousBlockLastSample.Timestamp, sample.Timestamp, time);
                    inference = MeasurementInferenceType.Interpolated;
                }
            }
        }

        return MeasurementFactory.Create(calibratedValue, inference);
    }

    /// <inheritdoc/>
    public override IEnumerable<(TimeSpan time, IMeasurement<TCalibratedValue> value)> Data
    {
        get
        {
            // Yields nothing until samples are loaded; reading this does not start a load.
            if (m_samples != null)
            {
                foreach (var sample in m_samples)
                {
                    var measurement = MeasurementFactory.Create<TCalibratedValue>(sample.Value, MeasurementInferenceType.Exact);
                    yield return (sample.Timestamp, measurement);
                }
            }
        }
    }

    #endregion

    #region IChannelBlockDataProvider Members

    /// <inheritdoc/>
    public override async ValueTask<Boolean> HasSampleExplicitlyAtTimeAsync(TimeSpan time, 
        CancellationToken cancellationToken = default)
    {
        if (m_samples == null)
        {
            await LoadSamplesAsync(cancellationToken).ConfigureAwait(false);
        }

        return m_timeStamps.Contains(time);
    }

    /// <inheritdoc/>
    public override async ValueTask<TimeSpan> GetTimeOfAsync(TCalibratedValue value, CancellationToken cancellationToken = default)
    {
        if (m_samples == null)
        {
            await LoadSamplesAsync(cancellationToken).ConfigureAwait(false);
        }

        // The value search assumes values never fall, so it is refused on a block where any sample
        // decreases.
        if (IsMonotonic == false)
        {
            throw new InvalidOperationException("Block is not monotonic.");
        }

        TimeSpan time = TimeSpan.Zero;

        // At or above StartValue the answer lies within this block. Below it, the value was
        // crossed between the previous block's last sample and this block's first.
        if (value.CompareTo(StartValue) >= 0)
        {
            var (index, previousIndex, inference) = MonotonicSampleFinder.TryFindSample(value, m_samples, cancellationToken);

            switch (inference)
            {
                case MeasurementInferenceType.Exact:
                    time = m_samples[index].Timestamp;
                    break;

                case MeasurementInferenceType.Interpolated:
                    if (previousIndex != -1) // If value == this.StartValue there is no point within the block to interpolate.
                    {
                        // Same interpolator with the roles swapped: the value is the input and the
                        // timestamps are the outputs, which gives a time.
                        time = CalibratedValueInterpolator.Interpolate(m_samples[previousIndex].Timestamp, m_samples[index].Timestamp, m_samples[previousIndex].Value, m_samples[index].Value, value);
                    }
                    break;

                default:
                    throw new InvalidOperationException($"Unexpected measurement inference type {inference}.");
            }
        }
        else
        {
            if (m_previousBlockLastSample != null)
            {
                // Uses PreviousChannelBlock.EndTime rather than the stored sample's timestamp as
                // the left time.
                time = CalibratedValueInterpolator.Interpolate(PreviousChannelBlock.EndTime, m_samples[0].Timestamp,
                    m_previousBlockLastSample.Value, m_samples[0].Value, value);
            }
            else
            {
                // Below StartValue with no previous block, no data can contain the value.
                throw new ArgumentOutOfRangeException(nameof(value), "value is out of bounds of this block.");
            }
        }

        return time;
    }

    /// <inheritdoc/>
    public override async ValueTask<TimeSpan> GetTimeOfAsync(TCalibratedValue value, ITimeRange timeRange, CancellationToken cancellationToken = default)
    {
        timeRange.ThrowIfNull(nameof(timeRange));

        if (m_samples == null)
        {
            await LoadSamplesAsync(cancellationToken).ConfigureAwait(false);
        }

        TimeSpan time = TimeSpan.Zero;

        // The window is searched inside the block when it starts within the block, or when the
        // value has already been reached inside the block.
        if (timeRange.Start >= StartTime || value.CompareTo(StartValue) >= 0)
        {
            // Samples before the window are counted so that indices into the windowed sub-list can
            // be shifted back onto m_samples. For example, 3 skipped samples map sub-index 0 to
            // m_samples[3].
            Int32 samplesBeforeStartCount = m_samples.TakeWhile(s => s.Timestamp < timeRange.Start).Count();

            IReadOnlyList<IAperiodicSample<TCalibratedValue>> samples = m_samples
                .Skip(samplesBeforeStartCount)
                .TakeWhile(s => IsSampleInTimeRange(s, timeRange)).ToArray();

            var (index, previousIndex, inference) = MonotonicSampleFinder.TryFindSample(value, samples, cancellationToken);

            switch (inference)
            {
                case MeasurementInferenceType.Exact:
                    time = m_samples[index + samplesBeforeStartCount].Timestamp;
                    break;

                case MeasurementInferenceType.Interpolated:
                    if (previousIndex != -1) // If value == this.StartValue there is no point within the block to interpolate.
                    {
                        time = CalibratedValueInterpolator.Interpolate(m_samples[previousIndex + samplesBeforeStartCount].Timestamp,
                            m_samples[index + samplesBeforeStartCount].Timestamp,
                            m_samples[previousIndex + samplesBeforeStartCount].Value,
                            m_samples[index + samplesBeforeStartCount].Value, value);
                    }
                    break;

                default:
                    throw new InvalidOperationException($"Unexpected measurement inference type {inference}.");
            }
        }
        else if (IsInPreviousSamplesLastBlock(timeRange, value))
        {
            if (m_previousBlockLastSample != null)
            {
                time = CalibratedValueInterpolator.Interpolate(PreviousChannelBlock.EndTime, m_samples[0].Timestamp,
                    m_previousBlockLastSample.Value, m_samples[0].Value, value);
            }
            else
            {
                throw new ArgumentOutOfRangeException(nameof(value), "value is out of bounds of this block.");
            }
        }

        return time;
    }

    #endregion

    #region Protected Methods

    /// <inheritdoc cref="ChannelBlockDataProvider{TRawValue, TCalibratedValue, TBlock}.LoadAsync(CancellationToken)"/>
    protected override async Task LoadAsync(CancellationToken cancellationToken)
    {
        // Started before the previous-sample load is awaited, so both loads can run at the same
        // time.
        Task<IEnumerable<IAperiodicSample<TRawValue>>> rawSamplesTask = LoadCurrentBlockSamplesAsync(cancellationToken);

        IAperiodicSample<TRawValue> rawPreviousSample = await TryLoadPreviousBlockLastSampleAsync(cancellationToken).ConfigureAwait(false);

        if (rawPreviousSample != null)
        {
            m_previousBlockLastSample = m_aperiodicSampleFactory.Create(rawPreviousSample.Timestamp,
                (TCalibratedValue)(object)Calibrator.Calibrate(rawPreviousSample.Value, CalibrationRecord));
        }

        IEnumerable<IAperiodicSample<TRawValue>> data = await rawSamplesTask.ConfigureAwait(false);

        if (data != null)
        {
            // Sized from the block's recorded NumberOfSamples to avoid regrowing the list during
            // the loop.
            var samples = new List<IAperiodicSample<TCalibratedValue>>(ChannelBlock.NumberOfSamples);
            var timeStamps = new HashSet<TimeSpan>();

            TCalibratedValue? previousValue = null;
            Boolean isMonotonic = true;

            foreach (IAperiodicSample<TRawValue> sample in data)
            {
                TCalibratedValue calibratedValue = (TCalibratedValue)(object)Calibrator.Calibrate(sample.Value, CalibrationRecord);

                samples.Add(m_aperiodicSampleFactory.Create(sample.Timestamp, calibratedValue));
                timeStamps.Add(sample.Timestamp);

                if (previousValue != null)
                {
                    // A single decrease makes the block non-monotonic. Equal neighbouring values
                    // still count as monotonic.
                    isMonotonic &= previousValue.Value.CompareTo(calibratedValue) <= 0;
                }

                previousValue = calibratedValue;
            }

            // Once we have aggregated the data, assign to the classes' private members.
            m_samples = samples;
            // Assigned only after the whole pass, so readers never see a half-built list.
            m_timeStamps = timeStamps;

            // With no samples, StartValue and EndValue keep their default values.
            if (m_samples.Count > 0)
            {
                StartValue = m_samples[0].Value;
                EndValue = m_samples[m_samples.Count - 1].Value;
            }

            IsMonotonic = isMonotonic;
        }
    }

    /// <summary>
    /// Loads the channel block's set of samples, whether from client or server.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token to use if the method must exit early.</param>
    /// <returns>The set of samples for the current block.</returns>
    protected abstract Task<IEnumerable<IAperiodicSample<TRawValue>>> LoadCurrentBlockSamplesAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Tries to load the previous channel block's last value.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token to use if the method must exit early.</param>
    /// <returns>The previous channel block's sample or <see langword="null"/> if the current block is the first block of the channel.</returns>
    protected abstract Task<IAperiodicSample<TRawValue>> TryLoadPreviousBlockLastSampleAsync(CancellationToken cancellationToken);

    #endregion

    #region Protected Static Methods

    /// <summary>
    /// Checks if a given <see cref="IAperiodicSample{TValue}"/> is within the given <see cref="ITimeRange"/>.
    /// </summary>
    /// <param name="sample">The sample to check.</param>
    /// <param name="timeRange">The time range to check.</param>
    /// <returns>
    /// <see langword="true"/> if the <paramref name="sample"/> is within the <paramref name="timeRange"/>; otherwise <see langword="false"/>.
    /// </returns>
    internal static bool IsSampleInTimeRange(IAperiodicSample<TCalibratedValue> sample, ITimeRange timeRange)
    {
        // Both ends of the range are inclusive.
        return sample.Timestamp >= timeRange.Start && sample.Timestamp <= timeRange.End;
    }

    /// <summary>
    /// Returns if a value exists in previous samples last block.
    /// </summary>
    /// <param name="timeRange">The time range to check.</param>
    /// <param name="value">The value to check against.</param>
    /// <returns><c>true</c> if the value exist in the last block of previous sample data; otherwise, <c>false</c>.</returns>
    internal bool IsInPreviousSamplesLastBlock(ITimeRange timeRange, TCalibratedValue value)
    {
        // True when the window opens before this block and the value lies below the first sample.
        // In that case the crossing can only fall in the gap after the previous block.
        return timeRange.Start < StartTime && value.CompareTo(StartValue) < 0;
    }

    #endregion
}
