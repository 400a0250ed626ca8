using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// Represents a method that creates an instance of the `IStatisticRequester`.
/// </summary>
public delegate IStatisticRequester StatisticRequesterFactory(
	INotifiableValue<ITimeRange> targetRange,
	IStatisticProvider statisticProvider,
	StatisticCalculationTriggerFactory calculationTriggerFactory,
	UnitTag unitTag
);
