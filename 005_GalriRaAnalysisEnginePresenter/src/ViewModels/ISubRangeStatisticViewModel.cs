using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// Shows one statistic over the primary span's sub-range.
/// </summary>
public interface ISubRangeStatisticViewModel : IAnalysisBaseViewModel
{
	string Tag { get; }

	IMeasurement? Value { get; }

	UnitTag UnitTag { get; }
}
