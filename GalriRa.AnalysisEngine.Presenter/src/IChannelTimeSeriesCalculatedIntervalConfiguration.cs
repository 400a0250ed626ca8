/*
 * Adds a function that maps a TimeSpan to the sampling interval, on top of the scoped time series
 * channel configuration.
 */
using System;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IChannelTimeSeriesCalculatedIntervalConfiguration : IChannelTimeSeriesConfiguration, IEquatable<IChannelTimeSeriesCalculatedIntervalConfiguration>
    {
        Func<TimeSpan, TimeSpan> IntervalCalculator { get; }
    }
}
