/*
 * Display properties for a single-channel statistic, plus a factory that takes a title, the
 * statistic's descriptor and a showUnit flag that defaults to false.
 */
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Providers.Statistics;

namespace GalriRa.AnalysisEngine.Presenter.Statistics;

public delegate ISingleStatisticDisplayProperties SingleStatisticDisplayPropertiesFactory(
    string title,
    ISingleChannelStatisticDescriptor descriptor,
    bool showUnit = false
);

public interface ISingleStatisticDisplayProperties : IStatisticDisplayProperties
{
    ISingleChannelStatisticDescriptor Descriptor { get; }
}
