using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// Represents the calculator of a statistic value valid in the given range.
/// </summary>
public interface IStatisticRequester : IOutingValueRequester<IMeasurement>
{
	/// <summary>
	/// Gets a value that indicates whether the statistic requester is in the process of value request.
	/// </summary>
	bool IsRequestInProgress { get; }

	/// <summary>
	/// Occurs after the value of the `IsRequestInProgress` property changed.
	/// </summary>
	event EventHandler<bool> IsRequestInProgressChanged;
}
