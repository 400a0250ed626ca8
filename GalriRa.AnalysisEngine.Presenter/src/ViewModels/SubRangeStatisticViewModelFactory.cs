/*
 * Signature that builds an ISubRangeStatisticViewModel from a single statistic descriptor.
 */
using GalriRa.AnalysisEngine.Providers.Statistics;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

public delegate ISubRangeStatisticViewModel SubRangeStatisticViewModelFactory(
	IStatisticDescriptor statisticDescriptor
);
