using Qualefen.ViewModels;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// A view model that follows the analysis session's primary span, datum span and unit scheme.
/// </summary>
public interface IAnalysisBaseViewModel : IInitializableViewModel
{
}
