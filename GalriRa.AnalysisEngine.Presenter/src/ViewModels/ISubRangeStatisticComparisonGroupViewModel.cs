namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// A group of sub-range statistic comparisons, one per statistic.
/// </summary>
public interface ISubRangeStatisticComparisonGroupViewModel : IComparisonGroupViewModel<ISubRangeStatisticComparisonViewModel>
{
}
