/*
 * Builds an IStatisticComparisonValueRequester from separate notifiable ranges and statistic
 * providers for the primary and reference sides, plus one calculation trigger factory and one unit
 * tag.
 */
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

public delegate IStatisticComparisonValueRequester
	StatisticComparisonValueRequesterFactory(
		INotifiableValue<ITimeRange> primaryRange,
		INotifiableValue<ITimeRange> referenceRange,
		IStatisticProvider primaryStatisticProvider,
		IStatisticProvider referenceStatisticProvider,
		StatisticCalculationTriggerFactory calculationTriggerFactory,
		UnitTag unitTag
	);
