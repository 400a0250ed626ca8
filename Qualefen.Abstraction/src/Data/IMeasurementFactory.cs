namespace Qualefen.Data
{
    /// <summary>
    ///     Factory for the hand-written measurement type, and associated delegates.
    /// </summary>
    public interface IMeasurementFactory
    {
        /// <summary>
        ///     Create a new measurement
        /// </summary>
        /// <typeparam name="TValue">The input value type, which must be struct and have IEquatable, ideally should be a number.</typeparam>
        /// <param name="value">The actual primitive value to encapsulate - this may be null </param>
        /// <param name="inferenceType">The inference type for the measurement</param>
        /// <returns>Created measurement</returns>
        IMeasurement<TValue> Create<TValue>(
            TValue? value, MeasurementInferenceType inferenceType = MeasurementInferenceType.None)
            where TValue : struct, System.IEquatable<TValue>;
    }
}
