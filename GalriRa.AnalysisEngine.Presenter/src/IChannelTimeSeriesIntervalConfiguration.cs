/*
 * Adds a fixed sampling interval to the scoped time series channel configuration.
 */
using System;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IChannelTimeSeriesIntervalConfiguration : IChannelTimeSeriesConfiguration, IEquatable<IChannelTimeSeriesIntervalConfiguration>
    {
        TimeSpan Interval { get; }
    }
}
