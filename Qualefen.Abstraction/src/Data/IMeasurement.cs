using System;

namespace Qualefen.Data
{
    /// <summary>
    ///     Exposes a generic form of the Measurement class - where the value of the measurement is assumed to map to
    ///     real values, and addition/subtraction can occur consistently across.
    /// </summary>
    public interface IMeasurement
    {
        /// <summary>
        ///     Indicates whether the measurement has value (it may be 'null')
        /// </summary>
        bool HasValue { get; }

        /// <summary>
        ///     Gets the boxed value
        /// </summary>
        object BoxedValue { get; }

        /// <summary>
        ///     Gets the data type for this measurement
        /// </summary>
        Type DataType { get; }

        /// <summary>
        ///     If the container knows this value came from a specific timestamp or was interpolated between two timestamps, this
        ///     indicates which.
        /// </summary>
        MeasurementInferenceType InferenceType { get; }

        /// <summary>
        ///     Convert the measurement's value to a double.
        /// </summary>
        double AsDouble();
    }
}
