/*
 * Adapts an aperiodic channel block provider so that its values come back as neighbor
 * measurements, which carry an offset back in time to the sample they came from. Timing,
 * sample-count, start/end value, monotonicity and loading members pass straight through to the
 * wrapped provider. Data maps each sample lazily, on every enumeration, to a measurement with zero
 * offset, and a sample with no value becomes the type's default value. GetValueAtAsync rebuilds
 * its result through the measurement factory, while the closest-values and time-of-value lookups
 * are refused with NotSupportedException.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Neighbor;

/// <summary>
/// Wraps an <see cref="IAperiodicChannelBlockDataProvider{TCalibratedValue}"/> and returns <see cref="INeighborMeasurement"/>s instead of <see cref="IMeasurement"/>s.
/// </summary>
/// <typeparam name="TCalibratedValue">The type of the calibrated values provided by the channel block.</typeparam>
public class NeighborAperiodicChannelBlockDataProvider<TCalibratedValue> : INeighborAperiodicChannelBlockDataProvider<TCalibratedValue>
    where TCalibratedValue : struct, IEquatable<TCalibratedValue>
{
    private readonly IAperiodicChannelBlockDataProvider<TCalibratedValue> m_valueProvider;
    private readonly INeighborMeasurementFactory m_measurementFactory;
    private readonly INeighborMeasurement<TCalibratedValue> m_nullMeasurement;

    /// <summary>
    /// Creates an instance of this class.
    /// </summary>
    /// <param name="valueProvider">The data provider.</param>
    /// <param name="measurementFactory">A <see cref="INeighborMeasurementFactory"/> that creates measurements with the data returned from <paramref name="valueProvider"/>.</param>
    public NeighborAperiodicChannelBlockDataProvider(IAperiodicChannelBlockDataProvider<TCalibratedValue> valueProvider, INeighborMeasurementFactory measurementFactory)
    {
        m_valueProvider = valueProvider.ThrowIfNull(nameof(valueProvider));
        m_measurementFactory = measurementFactory.ThrowIfNull(nameof(measurementFactory));
        // Built once per instance with a zero offset and no value. GetValueAtAsync returns it for
        // every time whose previous sample has no value, so those misses allocate nothing new.
        m_nullMeasurement = new NeighborMeasurement<TCalibratedValue>(TimeSpan.Zero, null);
    }

    ///<inheritdoc />
    public TimeSpan FirstExactSampleTime => m_valueProvider.FirstExactSampleTime;

    ///<inheritdoc />
    public TimeSpan StartTime => m_valueProvider.StartTime;

    ///<inheritdoc />
    public TimeSpan EndTime => m_valueProvider.EndTime;

    ///<inheritdoc />
    public int NumberOfSamples => m_valueProvider.NumberOfSamples;

    ///<inheritdoc />
    public TCalibratedValue StartValue => m_valueProvider.StartValue;

    ///<inheritdoc />
    public TCalibratedValue EndValue => m_valueProvider.EndValue;

    ///<inheritdoc />
    public bool IsMonotonic => m_valueProvider.IsMonotonic;

    /// <inheritdoc />
    public IEnumerable<(TimeSpan time, IMeasurement<TCalibratedValue> value)> Data => m_valueProvider.Data.Select(d => (d.time, (IMeasurement<TCalibratedValue>)m_measurementFactory.Create<TCalibratedValue>(TimeSpan.Zero, d.value.Value.GetValueOrDefault())));

    /// <inheritdoc />
    IEnumerable<(TimeSpan time, IMeasurement value)> IChannelBlockDataProvider.Data => Data.Select(d => (d.time, (IMeasurement)d.value));

    /// <inheritdoc />
    public async ValueTask<IMeasurement<TCalibratedValue>> GetValueAtAsync(TimeSpan time, bool interpolateDiscontinuous = true, CancellationToken cancellationToken = default)
    {
        // Only the previous value and its time are used from the inner closest-values lookup; the
        // closest value and time are discarded.
        var (value, prevTime, _, _) = await m_valueProvider.TryGetClosestValuesAsync(time, cancellationToken).ConfigureAwait(false);

        // The offset is how far the requested time lies after the previous sample. For example,
        // asking at 10 s when the previous sample is at 7.5 s gives a measurement 2.5 s back,
        // marked Interpolated. A previous sample with no value gives the shared null measurement
        // instead.
        return value.Value.HasValue ? m_measurementFactory.Create<TCalibratedValue>(time - prevTime, value.Value.Value, MeasurementInferenceType.Interpolated) : m_nullMeasurement;
    }

    /// <inheritdoc />
    async ValueTask<IMeasurement> IChannelBlockDataProvider.GetValueAtAsync(TimeSpan time, bool interpolateDiscontinuous, CancellationToken cancellationToken)
    {
        // Delegates to the typed overload, so both interface routes produce the same measurement.
        return await GetValueAtAsync(time, interpolateDiscontinuous, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public Task LoadSamplesAsync(CancellationToken cancellationToken)
    {
        return m_valueProvider.LoadSamplesAsync(cancellationToken);
    }

    /// <inheritdoc />
    public ValueTask<(IMeasurement<TCalibratedValue> previousValue, TimeSpan previousTime, IMeasurement<TCalibratedValue> closestValue, TimeSpan closestTime)> TryGetClosestValuesAsync(TimeSpan time, CancellationToken cancellationToken = default)
    {
        // Because this method is not async, the exception is thrown directly at the call rather
        // than stored in a returned task.
        throw new NotSupportedException("It is not possible to call TryGetClosestValuesAsync on this provider.");
    }

    /// <inheritdoc />
    public ValueTask<TimeSpan> GetTimeOfAsync(TCalibratedValue value, CancellationToken cancellationToken = default)
    {
        throw new NotSupportedException("It is not possible to call GetTimeOfAsync on this provider.");
    }

    /// <inheritdoc />
    public ValueTask<TimeSpan> GetTimeOfAsync(TCalibratedValue value, ITimeRange timeRange, CancellationToken cancellationToken = default)
    {
        throw new NotSupportedException("It is not possible to call GetTimeOfAsync on this provider.");
    }

    /// <inheritdoc />
    public ValueTask<bool> HasSampleExplicitlyAtTimeAsync(TimeSpan time, CancellationToken cancellationToken = default)
    {
        // Answered by the wrapped provider alone.
        return m_valueProvider.HasSampleExplicitlyAtTimeAsync(time, cancellationToken);
    }

    /// <inheritdoc />
    public bool CanProvideValueFor(TimeSpan time)
    {
        return m_valueProvider.CanProvideValueFor(time);
    }
}
