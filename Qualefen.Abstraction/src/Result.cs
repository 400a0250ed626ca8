namespace Qualefen
{
    /// <summary>
    /// Implements a generic success / failure result.
    /// </summary>
    /// <typeparam name="T">Result type.</typeparam>
    public readonly record struct Result<T>
    {
        /// <summary>
        /// Initializes a failure result.
        /// </summary>
        public Result()
        {
            // A default-constructed Result is a failure with a default Value; check Success before
            // trusting Value.
            Success = false;
            Value = default!;
        }

        /// <summary>
        /// Initializes a success result.
        /// </summary>
        /// <param name="value">Successful result value.</param>
        public Result(T value)
        {
            // Any value, including null or default, makes a success result; success is set by
            // which constructor was chosen, not by the value itself.
            Success = true;
            Value = value;
        }

        /// <summary>
        /// Indicates whether the call was successful.
        /// </summary>
        public bool Success { get; }

        /// <summary>
        /// Value of a successful call.
        /// </summary>
        public T Value { get; }

        /// <summary>
        /// Creates a success result from a value.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>A success result.</returns>
        public static implicit operator Result<T>(T value) => new (value);

        /// <summary>
        /// Returns whether or not the call was a successful.
        /// </summary>
        /// <param name="result">Result.</param>
        /// <returns>Success of failure.</returns>
        public static implicit operator bool(Result<T> result) => result.Success;

        /// <summary>
        /// Returns the result value.
        /// </summary>
        /// <param name="result">Result.</param>
        /// <returns>Value.</returns>
        public static implicit operator T(Result<T> result) => result.Value;

        /// <summary>
        /// Returns whether or not the call was a successful.
        /// </summary>
        /// <returns>Success or failure.</returns>
        public bool ToBoolean() => Success;

        /// <summary>
        /// Returns the result value.
        /// </summary>
        /// <returns>Value.</returns>
        public T ToT() => Value;
    }
}
