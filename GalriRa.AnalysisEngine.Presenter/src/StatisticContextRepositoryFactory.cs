/*
 * Declares the factory for a statistic comparison configuration, built from primary and reference
 * spans, a descriptor and a unit tag. ComparisonContextRepository calls it first and then enters
 * the statistic semaphore with the result.
 */
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate IStatisticComparisonConfiguration StatisticComparisonConfigurationFactory(IOutingDataSpan primaryOutingDataSpan,
                                                                                              IOutingDataSpan referenceOutingDataSpan, 
                                                                                              IStatisticDescriptor statisticDescriptor,
                                                                                              UnitTag unitTag);
}
