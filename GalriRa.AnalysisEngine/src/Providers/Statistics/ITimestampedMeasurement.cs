/*
 * Describes a measurement with an optional time offset, readable boxed, as a double or, in the
 * generic form, as a typed nullable value.
 */
using Qualefen.Data;
using System;

namespace GalriRa.AnalysisEngine.Providers.Statistics {

    public interface ITimestampedMeasurement : IMeasurement {
        TimeSpan? OccurredAt { get; }

        bool HasValue { get; }

        object BoxedValue { get; }

        Type DataType { get; }

        MeasurementInferenceType InferenceType { get; }

        double AsDouble();
    }

    public interface ITimestampedMeasurement<TValue> : IMeasurement<TValue>, ITimestampedMeasurement where TValue : struct, IEquatable<TValue> {
        /// <summary>
        /// Hides the inherited Value so that an absent value reads as null.
        /// </summary>
        new TValue? Value { get; }

        /// <summary>
        /// Offset from part start of when value was recorded.
        /// </summary>
        TimeSpan? OccurredAt { get; }

        string ToString();
    }
}
