using GalriRa.AnalysisEngine.Providers;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// A contract for a channel value requester.
/// </summary>
/// <typeparam name="TMeasurement">The type of measurement values, such as `IMeasurement` and
/// `IVectorMeasurement`.</typeparam>
public interface IChannelTimeSeriesRequester<TMeasurement> : IOutingValueRequester<ITimeSeries<TMeasurement>>
{
    /// <summary>
    /// Gets the tag of the channel.
    /// </summary>
    public string Tag { get; }
}
