using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    /// <summary>
    ///     Create an ITimeSeries instance.
    /// </summary>
    /// <param name="timeRange">Time range to limit to</param>
    /// <param name="measurements">Measurements</param>
    /// <typeparam name="TMeasurement">Measurement type to use</typeparam>
    /// <returns>Created instance</returns>
    public delegate ITimeSeries<TMeasurement> TimeSeriesFactory<TMeasurement>(
        ITimeRange timeRange, IList<(TimeSpan timestamp, TMeasurement value)> measurements);
}
