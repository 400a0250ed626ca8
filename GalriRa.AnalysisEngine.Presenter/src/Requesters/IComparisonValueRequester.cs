using GalriRa.AnalysisEngine.Presenter.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// Raises a comparison of a primary value with a reference value.
/// </summary>
public interface IComparisonValueRequester : IOutingValueRequester<IComparisonMeasurement>
{
}
