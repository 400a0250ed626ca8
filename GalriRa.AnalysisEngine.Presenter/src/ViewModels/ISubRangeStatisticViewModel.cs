namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// Shows one statistic over the primary span's sub-range.
/// </summary>
public interface ISubRangeStatisticViewModel : IAnalysisBaseViewModel
{
}
