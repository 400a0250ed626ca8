using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// Shows a primary value and a reference value side by side. Delta is nullable, so the view must
/// handle a missing delta.
/// </summary>
public interface IComparisonViewModel
{
    /// <summary>
    /// The primary value.
    /// </summary>
    IMeasurement Value { get; }

    /// <summary>
    /// The reference value. 
    /// </summary>
    IMeasurement ReferenceValue { get; }

    /// <summary>
    /// The delta value between `Value` and `ReferenceValue`. 
    /// </summary>
    double? Delta { get; }

    /// <summary>
    /// The unit tag of values.
    /// </summary>
    UnitTag UnitTag { get; }
}
