using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    /// <summary>
    /// Timestamped measurements together with the time range they cover.
    /// </summary>
    public interface ITimeSeries<TMeasurement>
    {
        /// <summary>
        ///     Enumerate all the measurements with times
        /// </summary>
        IEnumerable<(TimeSpan timestamp, TMeasurement measurement)> Measurements { get; }

        /// <summary>
        ///     Get the time range for which values are available
        /// </summary>
        ITimeRange Range { get; }
    }
}
