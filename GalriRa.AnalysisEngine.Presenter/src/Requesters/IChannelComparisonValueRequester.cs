using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Presenter.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// A contract for a compound channel value requester.
/// </summary>
public interface IChannelComparisonValueRequester : IComparisonValueRequester
{
    /// <summary>
    /// Gets the tag of the channel.
    /// </summary>
    public string Tag { get; }
}
