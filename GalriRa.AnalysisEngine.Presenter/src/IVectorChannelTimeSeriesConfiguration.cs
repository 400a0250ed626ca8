/*
 * Combines a vector channel units configuration with a notifiable time range scope and an optional
 * interval.
 */
using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IVectorChannelTimeSeriesConfiguration : IEquatable<IVectorChannelTimeSeriesConfiguration>
    {
        IVectorChannelUnitsConfiguration Configuration { get; }
        INotifiableValue<ITimeRange> Scope { get; }
        TimeSpan? Interval { get; }
    }
}
