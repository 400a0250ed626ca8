using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Data
{
    /// <summary>
    /// Maps between timestamps and domain values. For distance this mapping may be many-to-one
    /// across laps.
    /// </summary>
    public interface IDomainValueProvider<TValue>
    {
        /// <summary>
        ///     Get the domain value for a specific timestamp - in the case of running time, this retrieves the speed the
        ///     timestamp indicated, in the case of distance, this retrieves the timestamp given a certain distance - accounting
        ///     for laps and other linking together sections.
        /// </summary>
        /// <param name="timestamp">Timestamp to retrieve</param>
        Task<TValue> GetDomainValueAtAsync(TimeSpan timestamp, CancellationToken cancellationToken = default);

        /// <summary>
        ///     Enumerate the string of values between the given time range
        /// </summary>
        /// <remarks>
        ///     For running time, this is simply reading the series between the given times - for distance, this needs to take
        ///     into account steps which leave gaps in the distance data, as well as the possibility that the end time is from a
        ///     completely different lap than the start time.
        /// </remarks>
        /// <param name="timeRange">Time range to give back corresponding values</param>
        /// <returns>Enumeration of values within the range</returns>
        IAsyncEnumerable<(TimeSpan timestamp, TValue value)> GetDomainValuesForAsync(
            ITimeRange timeRange, CancellationToken cancellationToken = default);

        /// <summary>
        ///     Searches for a domain value and retrieves the timestamp for which it occurred.
        /// </summary>
        /// <remarks>
        ///     For running time, this simply returns the given time (only if the domain value is between the start and end of the
        ///     data)
        ///     For distance, it searches until it finds a suitable timestamp for the given distance. It is undefined which
        ///     timestamp
        ///     if there are multiple laps.
        /// </remarks>
        /// <param name="domainValue">Domain value to search for</param>
        /// <returns>Flag indicating whether the value is found, followed by the timestamp to return if present</returns>
        Task<(bool hasTimestamp, TimeSpan timestamp)> TryGetTimestampForAsync(
            TValue domainValue, CancellationToken cancellationToken = default);
    }
}
