/*
 * Creates neighbor measurements by constructing a NeighborMeasurement<TValue> from the given
 * offset, value and inference type. Since that type is a struct, each result is boxed when it is
 * returned through the interface.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Neighbor;

/// <inheritdoc />
public class NeighborMeasurementFactory : INeighborMeasurementFactory
{
    /// <inheritdoc />
    public INeighborMeasurement<TValue> Create<TValue>(TimeSpan offset, TValue? value, MeasurementInferenceType inferenceType = MeasurementInferenceType.Exact) where TValue : struct, IEquatable<TValue>
    {
        return new NeighborMeasurement<TValue>(offset, value, inferenceType);
    }
}
