using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Data;

/// <summary>
/// A pair of measurements taken from the primary and reference outings for side-by-side display.
/// </summary>
public interface IComparisonMeasurement
{
	/// <summary>
	/// Gets the value of the primary opponent.
	/// </summary>
	IMeasurement PrimaryValue { get; }

	/// <summary>
	/// Gets the value of the reference opponent.
	/// </summary>
	IMeasurement ReferenceValue { get; }
}
