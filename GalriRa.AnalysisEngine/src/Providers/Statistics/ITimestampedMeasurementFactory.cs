/*
 * Builds timestamped measurements in one of two ways: from a nullable value, an optional time and
 * an inference type, or from an existing measurement plus an optional time.
 */
using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface ITimestampedMeasurementFactory
{
    ITimestampedMeasurement<TValue> Create<TValue>(
        TValue? value,
        TimeSpan? occurredAt,
        MeasurementInferenceType inferenceType = default)
        where TValue : struct, IEquatable<TValue>;

    ITimestampedMeasurement<TValue> Create<TValue>(IMeasurement<TValue> measurement, TimeSpan? occurredAt)
        where TValue : struct, IEquatable<TValue>;
}
