namespace Qualefen.Data
{
    /// <summary>
    /// Typed measurement whose Value is null when HasValue is false.
    /// </summary>
    public interface IMeasurement<TValue> : IMeasurement
        where TValue : struct, System.IEquatable<TValue>
    {
        /// <summary>
        ///     Represents the raw data value for this measurement.
        /// </summary>
        TValue? Value { get; }
    }
}
