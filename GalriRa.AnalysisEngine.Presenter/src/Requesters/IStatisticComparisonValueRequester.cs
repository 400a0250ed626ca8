namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// Compares a statistic over a primary range with the same statistic over a reference range.
/// </summary>
public interface IStatisticComparisonValueRequester : IComparisonValueRequester
{
}
