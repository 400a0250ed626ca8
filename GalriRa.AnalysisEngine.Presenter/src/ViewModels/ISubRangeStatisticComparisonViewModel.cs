namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// Compares one statistic over the primary and the datum sub-ranges.
/// </summary>
public interface ISubRangeStatisticComparisonViewModel : IComparisonViewModel, IAnalysisBaseViewModel
{
}
