/*
 * Builds an IPercentageStatisticRequester from a notifiable target range, a statistic provider, a
 * calculation trigger factory and the unit tag of the source channel.
 */
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

public delegate IPercentageStatisticRequester PercentageStatisticRequesterFactory(
	INotifiableValue<ITimeRange> targetRange,
	IStatisticProvider statisticProvider,
	StatisticCalculationTriggerFactory calculationTriggerFactory,
	UnitTag sourceChannelUnitTag
);
