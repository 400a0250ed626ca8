using Qualefen.Data;
using GalriRa.Tags.Schema;
using Qualefen.ViewModels;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// Shows one channel's current value together with its tag and unit.
/// </summary>
public interface IChannelViewModel : IAnalysisBaseViewModel
{
    /// <summary>
    /// The tag of a channel.
    /// </summary>
    string Tag { get; }
    
    /// <summary>
    /// The value of a channel. 
    /// </summary>
    IMeasurement Value { get; }

    /// <summary>
    /// The unit tag of a channel.
    /// </summary>
    UnitTag UnitTag { get; }
}
