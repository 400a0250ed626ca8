using System;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using System.Runtime.InteropServices;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Neighbor;

/// <summary>
/// Represents a data measurement for a data sample that was relative, offset back in time from a neighbor data sample, sometimes a <see langword="null"/> value.
/// </summary>
/// <typeparam name="TValue">The type of the raw, primitive value, as a struct.</typeparam>
[StructLayout(LayoutKind.Auto)]
public readonly partial struct NeighborMeasurement<TValue>
    : INeighborMeasurement<TValue>, IEquatable<NeighborMeasurement<TValue>>
    where TValue : struct, IEquatable<TValue>
{
    private readonly TimeSpan m_offset;
    private readonly Measurement<TValue> m_measurement;

    /// <summary>
    /// Creates a raw measurement without an explicit data type. The runtime data type will be determined by <paramref name="value"/>.
    /// </summary>
    /// <param name="value">The value at the sample.</param>
    /// <param name="offset">The time in the past from an outing's reference time that this sample applies.</param>
    /// <param name="inferenceType">Indicates how the value was produced.</param>
    public NeighborMeasurement(TimeSpan offset, TValue? value, MeasurementInferenceType inferenceType = MeasurementInferenceType.Exact)
    {
        // Offset counts backwards in time, so a positive value refers to an earlier sample.
        m_offset = offset;
        // Value and inference type live in the inner measurement; this struct adds only the
        // offset.
        m_measurement = new Measurement<TValue>(value, inferenceType);
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        // Shows, for example, "12.5 (Double) 00:00:00.5000000 prior".
        return $"{BoxedValue} ({DataType}) {Offset} prior";
    }

    ///<inheritdoc/>
    public TimeSpan Offset => m_offset;

    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is NeighborMeasurement<TValue> neighborMeasurment && Equals(neighborMeasurment);

    /// <inheritdoc/>
    public static bool operator ==(NeighborMeasurement<TValue> left, NeighborMeasurement<TValue> right) => left.Equals(right);

    /// <inheritdoc/>
    public static bool operator !=(NeighborMeasurement<TValue> left, NeighborMeasurement<TValue> right) => !(left == right);
}
