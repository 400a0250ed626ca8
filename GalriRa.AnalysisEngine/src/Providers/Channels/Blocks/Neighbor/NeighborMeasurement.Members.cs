using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Neighbor;

/// <summary>
/// The measurement members of <see cref="NeighborMeasurement{TValue}"/>, which come from the inner
/// measurement; equality also compares the offset.
/// </summary>
public readonly partial struct NeighborMeasurement<TValue>
{
    public bool HasValue => m_measurement.HasValue;

    public object BoxedValue => m_measurement.BoxedValue;

    public Type DataType => m_measurement.DataType;

    public MeasurementInferenceType InferenceType => m_measurement.InferenceType;

    public TValue? Value => m_measurement.Value;

    public double AsDouble() => m_measurement.AsDouble();

    public bool Equals(NeighborMeasurement<TValue> other) => m_offset == other.m_offset && m_measurement.Equals(other.m_measurement);

    public override int GetHashCode() => m_offset.GetHashCode() ^ m_measurement.GetHashCode();
}
