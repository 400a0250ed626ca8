using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter.Contexts;

/// <summary>
/// A data context that represents the comparison of the data contexts of two outings.
/// </summary>
public interface IStatisticComparisonDataContext
{
	/// <summary>
	/// Gets a value that indicates whether the `Primary` value is valid.
	/// </summary>
	bool IsPrimaryValid { get; }

	/// <summary>
	/// Gets a value that indicates whether the `Reference` value is valid.
	/// </summary>
	bool IsReferenceValid { get; }

	/// <summary>
	/// Gets the value requester.
	/// </summary>
	IStatisticComparisonValueRequester Requester { get; }
}
