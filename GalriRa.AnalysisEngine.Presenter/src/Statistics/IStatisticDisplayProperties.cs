using GalriRa.AnalysisEngine.Data;

namespace GalriRa.AnalysisEngine.Presenter.Statistics;

/// <summary>
/// Base display settings for a statistic. ChannelMetadata and SourceChannelTag are nullable, so
/// consumers must handle a missing source channel.
/// </summary>
public interface IStatisticDisplayProperties
{
    /// <summary>
    /// Gets the title of a statistic.
    /// </summary>
    string Title { get; }
    
    /// <summary>
    /// Gets a value indicating whether the unit of a statistic value should be displayed.
    /// </summary>
    bool ShowUnit { get; }
    
    /// <summary>
    /// Gets the metadata of a source channel from which a statistic value is calculated.
    /// </summary>
    IChannelMetadata? ChannelMetadata { get; }
    
    /// <summary>
    /// Gets the tag of a source channel from which a statistic value is calculated.
    /// </summary>
    string? SourceChannelTag { get; }
}
