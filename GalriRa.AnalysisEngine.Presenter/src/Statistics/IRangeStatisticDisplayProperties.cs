using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Providers.Statistics;

namespace GalriRa.AnalysisEngine.Presenter.Statistics;

/// <summary>
/// showUnit defaults to false, so the unit is hidden unless the caller asks for it.
/// </summary>
public delegate IRangeStatisticDisplayProperties RangeStatisticDisplayPropertiesFactory(
    string title,
    IMinStatisticDescriptor minimumDescriptor,
    IMaxStatisticDescriptor maximumDescriptor,
    bool showUnit = false
);

/// <summary>
/// Display settings for a statistic that shows a minimum and a maximum under one title.
/// </summary>
public interface IRangeStatisticDisplayProperties : IStatisticDisplayProperties
{
    /// <summary>
    /// Gets the descriptor of the minimum value.
    /// </summary>
    IMinStatisticDescriptor MinimumDescriptor { get; } 
    
    /// <summary>
    /// Gets the descriptor of the maximum value.
    /// </summary>
    IMaxStatisticDescriptor MaximumDescriptor { get; }
}
