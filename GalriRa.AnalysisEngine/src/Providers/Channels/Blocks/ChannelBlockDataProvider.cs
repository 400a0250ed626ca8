using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;

using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks;

/// <summary>
/// Represents a set of channel data for a specific block.
/// </summary>
/// <typeparam name="TRawValue">The type of the channel's raw values.</typeparam>
/// <typeparam name="TCalibratedValue">The type of the channel's calibrated values.</typeparam>
/// <typeparam name="TBlock">The block type the channel data object stores chunks of.</typeparam>
public abstract class ChannelBlockDataProvider<TRawValue, TCalibratedValue, TBlock>
    : IChannelBlockDataProvider<TCalibratedValue>
    where TBlock : IChannelBlock
    where TRawValue : struct, IEquatable<TRawValue>
    where TCalibratedValue : struct, IComparable<TCalibratedValue>, IEquatable<TCalibratedValue>
{
    #region Private Fields

    private readonly ISemaphoreSlim m_semaphoreLoadSamples;

    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ChannelBlockDataProvider{TRawValue, TCalibratedValue, TBlock}"/> class.
    /// </summary>
    /// <param name="channelBlock">The channel block containing the data.</param>
    /// <param name="previousChannelBlock">The previous channel block containing the data or null if loading the first block of a channel.</param>
    /// <param name="channel">The channel the data is referring to.</param>
    /// <param name="calibratedValueInterpolator">The interpolator of calibrated values to use.</param>
    /// <param name="calibrator">The calibrator to use.</param>
    /// <param name="calibrationRecord">The calibration record to use.</param>
    /// <param name="measurementFactory">The measurement factory to use.</param>
    /// <param name="semaphoreFactory">The factory to use to create a semaphore for use when loading aysync.</param>
    /// <param name="monotonicSampleFinder">The interpolator of sample values to use.</param>
    protected ChannelBlockDataProvider(TBlock channelBlock, TBlock previousChannelBlock, 
        IChannel channel, IInterpolator calibratedValueInterpolator, ICalibrator calibrator, 
        ICalibrationRecord calibrationRecord, [ValidatedNotNull] IMeasurementFactory measurementFactory,
        Func<ISemaphoreSlim> semaphoreFactory,
        IMonotonicSampleFinder<TCalibratedValue> monotonicSampleFinder)
    {
        // TBlock may be a value type, so the default comparison is used in place of a null check.
        if (Equals(channelBlock, default(TBlock)))
        {
            throw new ArgumentNullException(nameof(channelBlock));
        }

        this.ChannelBlock = channelBlock;
        this.PreviousChannelBlock = previousChannelBlock;
        this.Channel = channel.ThrowIfNull(nameof(channel));
        this.CalibratedValueInterpolator = calibratedValueInterpolator.ThrowIfNull(nameof(calibratedValueInterpolator));
        this.Calibrator = calibrator.ThrowIfNull(nameof(calibrator));
        this.CalibrationRecord = calibrationRecord.ThrowIfNull(nameof(calibrationRecord));
        this.MeasurementFactory = measurementFactory.ThrowIfNull(nameof(measurementFactory));

        // One semaphore per instance, so concurrent first queries run LoadAsync only once.
        this.m_semaphoreLoadSamples = semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory)).Invoke();
        this.MonotonicSampleFinder = monotonicSampleFinder.ThrowIfNull(nameof(monotonicSampleFinder));

        // Set before StartTime because the first block takes its StartTime from it.
        this.FirstExactSampleTime = this.ChannelBlock.StartTime;

        if (previousChannelBlock != null)
        {
            // One tick after the previous block ends, so adjacent blocks never both claim the same
            // instant. For example, a previous EndTime of 10 s gives a StartTime of 10 s plus 1
            // tick.
            this.StartTime = previousChannelBlock.EndTime + TimeSpan.FromTicks(1);
        }
        else
        {
            this.StartTime = this.FirstExactSampleTime;
        }
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the start time of the first exact sample or the start time of the block if is unknown.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Specific to channel blocks based on end conditions. For example the FirstExactSampleTime value for the test/region
    /// start condition with test start as a TimedLocationRegion will be the start time of the TimedRegion rather than when it
    /// triggers from the TimeSeries channel used in the condition.
    /// </para>
    /// </remarks>
    public virtual TimeSpan FirstExactSampleTime { get; }

    /// <summary>
    /// Gets the start time of the block.
    /// </summary>
    public TimeSpan StartTime { get; }

    /// <summary>
    /// Gets the end time of the block.
    /// </summary>
    public TimeSpan EndTime => this.ChannelBlock.EndTime;

    /// <summary>
    /// Gets the data in the channel block.
    /// </summary>
    public abstract IEnumerable<(TimeSpan time, IMeasurement<TCalibratedValue> value)> Data { get; }

    /// <inheritdoc/>
    public TCalibratedValue StartValue { get; protected set; }

    /// <inheritdoc/>
    public TCalibratedValue EndValue { get; protected set; }


    /// <summary>
    /// Gets the number of samples stored in the channel block.
    /// </summary>
    public int NumberOfSamples => this.ChannelBlock.NumberOfSamples;

    /// <summary>
    /// Gets a value representing if samples are currently loaded.
    /// </summary>
    /// <returns><see langword="true"/> if samples are currently loaded; otherwise, <see langword="false"/>.</returns>
    public Boolean AreSamplesLoaded { get; private set; }
    #endregion

    #region Protected Properties

    /// <summary>
    /// Gets the block containing the channel's data.
    /// </summary>
    protected TBlock ChannelBlock { get; }

    /// <summary>
    /// Gets the previous block containing the channel's data or <see langword="null"/> if the current channel block refers to the first block of the channel.
    /// </summary>
    protected TBlock PreviousChannelBlock { get; }

    /// <summary>
    /// Gets the channel the block provides data for.
    /// </summary>
    protected IChannel Channel { get; }

    /// <summary>
    /// Gets the calibrated value interpolator to use.
    /// </summary>
    protected IInterpolator CalibratedValueInterpolator { get; }

    /// <summary>
    /// Gets the calibrator to use.
    /// </summary>
    protected ICalibrator Calibrator { get; }

    /// <summary>
    /// Gets the calibration record to use.
    /// </summary>
    protected ICalibrationRecord CalibrationRecord { get; }

    /// <summary>
    /// Gets the measurement factory to use.
    /// </summary>
    protected IMeasurementFactory MeasurementFactory { get; }

    /// <inheritdoc/> 
    public Boolean IsMonotonic { get; protected set; }

    /// <inheritdoc/>
    IEnumerable<(TimeSpan time, IMeasurement value)> IChannelBlockDataProvider.Data => this.Data.Select(d => (d.time, (IMeasurement)d.value));

    /// <summary>
    /// Gets the sample interpolator to use.
    /// </summary>
    protected IMonotonicSampleFinder<TCalibratedValue> MonotonicSampleFinder { get; }
    #endregion

    #region Public Methods

    /// <summary>
    /// Asynchronously loads the channel block's set of samples, whether from client or server.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token to use if the method must exit early.</param>
    public async Task LoadSamplesAsync(CancellationToken cancellationToken)
    {
        using (await this.m_semaphoreLoadSamples.EnterAsync(cancellationToken).ConfigureAwait(false))
        {
            // Checked inside the semaphore so a caller that waited behind a load does not load a
            // second time.
            if (!this.AreSamplesLoaded)
            {
                await this.LoadAsync(cancellationToken).ConfigureAwait(false);
                // Set only after LoadAsync completes without an exception, so a cancelled or
                // failed load is retried on the next call.
                this.AreSamplesLoaded = true;
            }
        }
    }

    /// <inheritdoc/>
    public abstract ValueTask<IMeasurement<TCalibratedValue>> GetValueAtAsync(TimeSpan time, 
        Boolean interpolateDiscontinuous = true, CancellationToken cancellationToken = default);

    /// <inheritdoc/>
    async ValueTask<IMeasurement> IChannelBlockDataProvider.GetValueAtAsync(TimeSpan time,
        Boolean interpolateDiscontinuous, CancellationToken cancellationToken)
    {
        IMeasurement<TCalibratedValue> value = await this.GetValueAtAsync(time, interpolateDiscontinuous, cancellationToken).ConfigureAwait(false);
        
        return value;
    }

    /// <summary>
    /// Gets a <see cref="Boolean"/> indicating if there are samples in the block that are a reasonable interpretation of the value at time if the time is within the block
    /// and <see langword="false"/> otherwise.
    /// </summary>
    /// <param name="time">The time to retrieve the value for.</param>
    /// <returns><see langword="true"/> if the block provides a value for the specified time; otherwise, <see langword="false"/>.</returns>
    public Boolean CanProvideValueFor(TimeSpan time)
    {
        // Range check only; it does not load samples or look at what they hold.
        return time >= this.StartTime && time <= this.EndTime;
    }

    /// <summary>
    /// Gets <see cref="Boolean"/> indicating if the channel block has data  at the given time or the time is just within the range.
    /// </summary>
    /// <param name="time">The time to retrieve the value for.</param>
    /// <param name="cancellationToken">A cancellation token to use if the method must exit early.</param>
    /// <returns><see langword="true"/> if the block provides a value for the specified time; otherwise, <see langword="false"/>.</returns>
    public abstract ValueTask<Boolean> HasSampleExplicitlyAtTimeAsync(TimeSpan time, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets the time when the block reaches the given value or the closest time equivalent if interpolation was required.
    /// </summary>
    /// <param name="value">The value to retrieve the time of.</param>
    /// <param name="cancellationToken">A cancellation token to use if the method must exit early.</param>
    public abstract ValueTask<TimeSpan> GetTimeOfAsync(TCalibratedValue value, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets the time when the block reaches the given value or the closest time equivalent if interpolation was required.
    /// </summary>
    /// <param name="value">The value to retrieve the time of.</param>
    /// <param name="timeRange">The time range to check within.</param>
    /// <param name="cancellationToken">A cancellation token to use if the method must exit early.</param>
    public abstract ValueTask<TimeSpan> GetTimeOfAsync(TCalibratedValue value, ITimeRange timeRange, CancellationToken cancellationToken = default);
    #endregion

    #region Protected Methods

    /// <summary>
    /// Loads the channel block's set of samples, whether from client or server.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token to use if the method must exit early.</param>
    protected abstract Task LoadAsync(CancellationToken cancellationToken);

    #endregion
}
