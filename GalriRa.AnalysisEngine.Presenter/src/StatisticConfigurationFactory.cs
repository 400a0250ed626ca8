/*
 * Declares the factory that builds a statistic configuration. It takes a descriptor, a calculation
 * trigger factory, a unit tag, a notifiable time range scope, and the outing the configuration
 * applies to.
 */
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate IStatisticConfiguration StatisticConfigurationFactory(IStatisticDescriptor statisticDescriptor,
                                                                          StatisticCalculationTriggerFactory calculationTriggerFactory,
                                                                          UnitTag unitTag,
                                                                          INotifiableValue<ITimeRange> scope,
                                                                          IOuting outing);
}
