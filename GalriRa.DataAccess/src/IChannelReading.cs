using System;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Defines a timestamped channel value.
    /// </summary>
    public interface IChannelReading
    {
        /// <summary>
        /// Gets the <see cref="TimeSpan"/> at which the reading occurred.
        /// </summary>
        TimeSpan Timestamp { get; }

        /// <summary>
        /// Gets the boxed value of the reading.
        /// </summary>
        object BoxedValue { get; }
    }

    /// <summary>
    /// Defines a timestamped channel value of type <typeparamref name="T"/>.
    /// </summary>
    public interface IChannelReading<T> : IChannelReading where T : struct
    {
        /// <summary>
        /// Gets the value of the reading.
        /// </summary>
        T Value { get; }
    }
}
