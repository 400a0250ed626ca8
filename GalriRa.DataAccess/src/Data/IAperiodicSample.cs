using System;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines a single timestamped sample.
    /// </summary>
    /// <typeparam name="T">The type of the sampled value.</typeparam>
    public interface IAperiodicSample<T> where T : struct
    {
        /// <summary>
        /// Gets the <see cref="TimeSpan"/> at which the sample occurred.
        /// </summary>
        TimeSpan Timestamp { get; }

        /// <summary>
        /// Gets the sampled value.
        /// </summary>
        T Value { get; }
    }
}
