/*
 * Wraps a periodic value provider so that each lookup returns the sample strictly before the
 * requested time, together with how far back that sample lies. Most properties and loading calls
 * pass straight through to the wrapped provider, and the wrapped samples are read only through it.
 * `GetValueAtAsync` turns the requested time into a sample index from `StartTime` and `Interval`,
 * then asks the wrapped provider for that sample and stamps the gap on the result. Times with no
 * earlier sample get one shared empty measurement. Looking up a time from a value is not
 * supported.
 */
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Neighbor;
using GalriRa.DataAccess.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;

public class NeighborPeriodicChannelBlockDataProvider<TCalibratedValue>
    : INeighborPeriodicChannelBlockDataProvider<TCalibratedValue>
    where TCalibratedValue : struct, IEquatable<TCalibratedValue>
{
    private readonly IPeriodicChannelBlockDataProvider<TCalibratedValue> m_valueProvider;
    private readonly INeighborMeasurementFactory m_measurementFactory;
    /// <summary>
    /// Shared result for times with no earlier sample: zero offset, null value and the default
    /// inference type.
    /// </summary>
    private readonly INeighborMeasurement<TCalibratedValue> m_nullMeasurement;
    public NeighborPeriodicChannelBlockDataProvider(IPeriodicChannelBlockDataProvider<TCalibratedValue> valueProvider, INeighborMeasurementFactory measurementFactory)
    {
        m_valueProvider = valueProvider.ThrowIfNull(nameof(valueProvider));
        m_measurementFactory = measurementFactory.ThrowIfNull(nameof(measurementFactory));
        m_nullMeasurement = new NeighborMeasurement<TCalibratedValue>(TimeSpan.Zero, null, default(MeasurementInferenceType));
    }

    public TimeSpan FirstExactSampleTime => ((IChannelBlockDataProvider)m_valueProvider).FirstExactSampleTime;
    /// <summary>
    /// Reports the wrapped provider's first exact sample time, so index arithmetic in
    /// `GetValueAtAsync` counts from the sample grid.
    /// </summary>
    public TimeSpan StartTime => ((IChannelBlockDataProvider)m_valueProvider).FirstExactSampleTime;
    public TimeSpan EndTime => m_valueProvider.EndTime;
    public int NumberOfSamples => m_valueProvider.NumberOfSamples;
    public TimeSpan Interval => m_valueProvider.Interval;

    public IEnumerable<(TimeSpan time, IMeasurement<TCalibratedValue> value)> Data
        => ((IChannelBlockDataProvider<TCalibratedValue>)m_valueProvider).Data.Select(d =>
        {
            // Each sample is wrapped lazily with a zero offset, because a sample is its own
            // neighbour. A null value becomes `default`.
            IMeasurement<TCalibratedValue> measurement = m_measurementFactory.Create<TCalibratedValue>(TimeSpan.Zero, d.value.Value ?? default, default(MeasurementInferenceType));
            return (d.time, measurement);
        });

    /// <summary>
    /// The untyped view reuses the typed sequence and only upcasts each measurement.
    /// </summary>
    IEnumerable<(TimeSpan time, IMeasurement value)> IChannelBlockDataProvider.Data 
        => ((IChannelBlockDataProvider<TCalibratedValue>)this).Data.Select(d =>
    {
        return (d.time, (IMeasurement)d.value);
    });

    public TCalibratedValue StartValue => ((IChannelBlockDataProvider<TCalibratedValue>)m_valueProvider).StartValue;
    public TCalibratedValue EndValue => ((IChannelBlockDataProvider<TCalibratedValue>)m_valueProvider).EndValue;
    public bool IsMonotonic => ((IChannelBlockDataProvider<TCalibratedValue>)m_valueProvider).IsMonotonic;

    public async ValueTask<IMeasurement<TCalibratedValue>> GetValueAtAsync(TimeSpan time, bool interpolateDiscontinuous = true, CancellationToken cancellationToken = default)
    {
        // Worked example with `StartTime` 0 and `Interval` 10 ticks: a time of 25 gives a divider
        // of 2 and a remainder of 5. The target is then 20 ticks and the offset is 5. A zero
        // `Interval` makes `DivRem` throw `DivideByZeroException`.
        var elapsed = time - StartTime;
        var divider = System.Math.DivRem(elapsed.Ticks, Interval.Ticks, out var remainder);
        // When the time falls exactly on a sample, step back one interval so the result is the
        // strictly earlier sample. For 20 ticks elapsed the sample at 10 ticks is used, not the
        // one at 20. A negative remainder, before the first exact sample, also steps back one
        // interval, because the division truncates toward zero.
        if (remainder <= 0)
        {
            divider--;
        }
        // Rebuilds the neighbour's exact time on the sample grid from the adjusted index.
        var targetSampleTimeSpan = ((IChannelBlockDataProvider)m_valueProvider).FirstExactSampleTime + Interval.Multiply(divider);

        // This compares against the wrapped provider's `StartTime`, not its first exact sample
        // time. A target before that start has no neighbour and gets the shared empty measurement.
        if (targetSampleTimeSpan >= m_valueProvider.StartTime)
        {
            var neighborSampleMeasurement = await ((IChannelBlockDataProvider<TCalibratedValue>)m_valueProvider)
                .GetValueAtAsync(targetSampleTimeSpan, true, cancellationToken).ConfigureAwait(false);
            // The offset is the distance from the neighbour sample forward to the requested time.
            // A null neighbour value becomes `default`, and the neighbour's inference type is
            // kept.
            return m_measurementFactory.Create<TCalibratedValue>(time - targetSampleTimeSpan,
                                                    neighborSampleMeasurement.Value ?? default,
                                                    neighborSampleMeasurement.InferenceType);
        }

        return m_nullMeasurement;
    }

    /// <summary>
    /// Forwards to the typed overload and returns its measurement as untyped.
    /// </summary>
    async ValueTask<IMeasurement> IChannelBlockDataProvider.GetValueAtAsync(TimeSpan time, bool interpolateDiscontinuous, CancellationToken cancellationToken)
    {
        return await this.GetValueAtAsync(time, interpolateDiscontinuous, cancellationToken).ConfigureAwait(false);
    }

    public Task LoadSamplesAsync(CancellationToken cancellationToken)
        => ((IChannelBlockDataProvider)m_valueProvider).LoadSamplesAsync(cancellationToken);
    public ValueTask<bool> HasSampleExplicitlyAtTimeAsync(TimeSpan time, CancellationToken cancellationToken = new CancellationToken())
        => ((IChannelBlockDataProvider)m_valueProvider).HasSampleExplicitlyAtTimeAsync(time, cancellationToken);
    /// <summary>
    /// A neighbour value has no single time, so both `GetTimeOfAsync` overloads throw
    /// `NotSupportedException`.
    /// </summary>
    public ValueTask<TimeSpan> GetTimeOfAsync(TCalibratedValue value, CancellationToken cancellationToken = new CancellationToken())
        => throw new NotSupportedException("It is not possible to call GetTimeOfAsync on this provider.");
    public ValueTask<TimeSpan> GetTimeOfAsync(TCalibratedValue value, ITimeRange timeRange, CancellationToken cancellationToken = new CancellationToken())
        => throw new NotSupportedException("It is not possible to call GetTimeOfAsync on this provider.");

    public bool CanProvideValueFor(TimeSpan time) => ((IChannelBlockDataProvider)m_valueProvider).CanProvideValueFor(time);
}
