using System;
using System.Collections.Generic;
using GalriRa.DataAccess;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// Describes an in-memory cache of outing properties and channel readings that would otherwise not be persisted.
    /// </summary>
    public interface IOutingUpdaterCache
    {
        /// <summary>
        /// Gets a read-only list of beacon timestamps.
        /// </summary>
        IReadOnlyList<TimeSpan> BeaconTimestamps { get; }

        /// <summary>
        /// Gets the cache of latitude channel readings.
        /// </summary>
        IReadingAtTimestampRepository LatitudeChannelReadings { get; }

        /// <summary>
        /// Gets the cache of longitude channel readings.
        /// </summary>
        IReadingAtTimestampRepository LongitudeChannelReadings { get; }

        /// <summary>
        /// Determines whether the provided reading belongs to a beacon, latitude or longitude channel. If it does, it attempts to add it to
        /// the appropriate property.
        /// </summary>
        /// <param name="tag">The channel tag.</param>
        /// <param name="reading">The <see cref="IChannelReading"/> instance.</param>
        void TryAdd(string tag, IChannelReading reading);

        /// <summary>
        /// Adds the <paramref name="reading"/> to the <see cref="IOutingUpdaterCache.LatitudeChannelReadings"/> property.
        /// </summary>
        /// <param name="reading">The <see cref="IChannelReading"/> instance.</param>
        void AddLatitude(IChannelReading reading);

        /// <summary>
        /// Adds the <paramref name="reading"/> to the <see cref="IOutingUpdaterCache.LongitudeChannelReadings"/> property.
        /// </summary>
        /// <param name="reading">The <see cref="IChannelReading"/> instance.</param>
        void AddLongitude(IChannelReading reading);
    }
}
