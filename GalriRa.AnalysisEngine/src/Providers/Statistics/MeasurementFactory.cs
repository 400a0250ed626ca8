/*
 * Pairs a measurement with an optional offset of when it occurred, as an immutable struct that
 * forwards value, type, inference kind and double conversion to the wrapped measurement. Two
 * instances are equal only when both the wrapped measurements and the offsets are equal. The
 * factory builds these structs either from a raw nullable value or from an existing measurement.
 * It returns them through the interface, which boxes them.
 */
using Qualefen.Data;
using System;

namespace GalriRa.AnalysisEngine.Providers.Statistics {

    public readonly struct TimestampedMeasurement<TValue> : ITimestampedMeasurement<TValue>, IEquatable<TimestampedMeasurement<TValue>> where TValue : struct, IEquatable<TValue> {
        /// <summary>
        /// Shared empty measurement that the second constructor uses when it gets null, so the
        /// delegating members have an object to call.
        /// </summary>
        static readonly Measurement<TValue> s_nullMeasurement = new Measurement<TValue>(value: null);

        readonly TimeSpan? m_occurredAt;
        readonly IMeasurement<TValue> m_measurement;

        /// <summary>
        /// Wraps the raw value in a new Measurement, with the inference kind defaulting to Exact.
        /// </summary>
        public TimestampedMeasurement(TValue? value, TimeSpan? occurredAt, MeasurementInferenceType inferenceType = MeasurementInferenceType.Exact) {
            m_measurement = new Measurement<TValue>(value, inferenceType);
            m_occurredAt = occurredAt;
        }

        public TimestampedMeasurement(IMeasurement<TValue> measurement, TimeSpan? occurredAt) {
            m_measurement = measurement ?? s_nullMeasurement;
            m_occurredAt = occurredAt;
        }

        public bool HasValue => Value.HasValue;

        public object BoxedValue => m_measurement.BoxedValue;

        public Type DataType => m_measurement.DataType;

        public MeasurementInferenceType InferenceType => m_measurement.InferenceType;


        public double AsDouble() => m_measurement.AsDouble();


        public TValue? Value => m_measurement.Value;

        public TimeSpan? OccurredAt => m_occurredAt;


        public override string ToString() => string.Format("{0} {1} ({2})", BoxedValue, OccurredAt, DataType);

        public override bool Equals(object obj) {
            // Offsets match when both are null or both hold the same span: 5s and 5s are equal,
            // but null and zero are not.
            if (obj is TimestampedMeasurement<TValue> other && m_measurement.Equals(other.m_measurement)) {
                TimeSpan? left = OccurredAt;
                TimeSpan? right = other.OccurredAt;
                return (left.HasValue == right.HasValue)
                    && (!left.HasValue || (left.GetValueOrDefault() == right.GetValueOrDefault()));
            }

            return false;
        }

        /// <summary>
        /// A null offset hashes to 0, so in that case the hash is just the wrapped measurement's
        /// hash.
        /// </summary>
        public override int GetHashCode() => m_measurement.GetHashCode() ^ OccurredAt.GetHashCode();

        /// <summary>
        /// Boxes other so that this overload reuses the single equality rule in Equals(object).
        /// </summary>
        public bool Equals(TimestampedMeasurement<TValue> other) => Equals(( object )other);

        public static bool operator ==(TimestampedMeasurement<TValue> left, TimestampedMeasurement<TValue> right) => left.Equals(right);

        public static bool operator !=(TimestampedMeasurement<TValue> left, TimestampedMeasurement<TValue> right) => !(left == right);
    }

    public class TimestampedMeasurementFactory : ITimestampedMeasurementFactory {

        public ITimestampedMeasurement<TValue> Create<TValue>(TValue? value, TimeSpan? occurredAt, MeasurementInferenceType inferenceType = MeasurementInferenceType.Exact) where TValue : struct, IEquatable<TValue> => new TimestampedMeasurement<TValue>(value, occurredAt, inferenceType);

        public ITimestampedMeasurement<TValue> Create<TValue>(IMeasurement<TValue> measurement, TimeSpan? occurredAt) where TValue : struct, IEquatable<TValue> => new TimestampedMeasurement<TValue>(measurement, occurredAt);
    }

}
