using System;
using System.Collections.Generic;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// Describes a repository of <see cref="IChannelReading"/> keyed against individual timestamps.
    /// </summary>
    public interface IReadingAtTimestampRepository
    {
        /// <summary>
        /// Adds the specified <paramref name="reading"/> to the repository using it's <see cref="IChannelReading.Timestamp"/> as a key
        /// or if the key already exists, updates it.
        /// </summary>
        void AddOrUpdate(IChannelReading reading);

        /// <summary>
        /// Attempts to retrieve the closest calibrated value to the <paramref name="timestamp"/> or the exact value associated with the <paramref name="timestamp"/> key.
        /// </summary>
        /// <param name="timestamp">The <see cref="TimeSpan"/> key to use when finding the calibrated value in the collection or a close match.</param>
        /// <param name="channel">An instance of <see cref="IChannel"/> that contains calibration information to use.</param>
        /// <param name="allowedNumberOfIntervals">The number of intervals accepted before the nearest timestamp is rejected.</param>
        /// <returns>If successful, returns a tuple containing the calibrated value, otherwise a tuple containing zero.</returns>
        (bool Success, double Value) TryGetExactOrNearestCalibratedValue(TimeSpan timestamp, IChannel channel, int allowedNumberOfIntervals = 1);

        /// <summary>
        /// Obtains all the readings from the repository using the supplied <see cref="IChannel"/> for calibration.
        /// </summary>
        /// <param name="channel">An instance of <see cref="IChannel"/> that contains calibration information.</param>
        /// <returns>A collection of calibrated channel readings.</returns>
        IReadOnlyDictionary<TimeSpan, double> GetAllCalibratedValues(IChannel channel);
    }
}
