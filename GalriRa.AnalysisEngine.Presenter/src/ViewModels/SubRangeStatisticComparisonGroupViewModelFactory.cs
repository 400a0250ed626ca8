/*
 * Builds a sub-range statistic comparison group from a set of single-statistic display properties
 * and an initializable parent view model.
 */
using GalriRa.AnalysisEngine.Presenter.Statistics;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

public delegate ISubRangeStatisticComparisonGroupViewModel SubRangeStatisticComparisonGroupViewModelFactory(
	IEnumerable<ISingleStatisticDisplayProperties> inputs,
	IInitializableAnalysisBaseViewModel parent
);
