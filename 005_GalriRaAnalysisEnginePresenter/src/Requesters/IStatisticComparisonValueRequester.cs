using GalriRa.AnalysisEngine.Providers.Statistics;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// Compares a statistic over a primary range with the same statistic over a reference range.
/// </summary>
public interface IStatisticComparisonValueRequester : IComparisonValueRequester
{
	IStatisticProvider PrimaryStatisticProvider { get; }

	IStatisticProvider ReferenceStatisticProvider { get; }
}
