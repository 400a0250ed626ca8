/*
 * Builds a sub-range statistic comparison view model from the display properties of one statistic.
 */
using GalriRa.AnalysisEngine.Presenter.Statistics;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

public delegate ISubRangeStatisticComparisonViewModel SubRangeStatisticComparisonViewModelFactory(
	ISingleStatisticDisplayProperties displayProperties
);
