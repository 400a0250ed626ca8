/*
 * A statistic descriptor with one source channel tag and a factory for its calculators. It also
 * maps the input unit tag to the result's unit tag.
 */
using Qualefen.Data;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface ISingleChannelStatisticDescriptor 
    : IStatisticDescriptor
{
    string SourceChannelTag { get; }
    ISingleChannelStatisticCalculatorFactory CalculatorFactory { get; }

    UnitTag GetUnitTag(UnitTag inputUnitTag);
}
