/*
 * Adds a notifiable time range scope to an equatable channel configuration.
 */
using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IChannelTimeSeriesConfiguration : IEquatable<IChannelTimeSeriesConfiguration>, IChannelConfiguration
    {
        INotifiableValue<ITimeRange> Scope { get; }
    }
}
