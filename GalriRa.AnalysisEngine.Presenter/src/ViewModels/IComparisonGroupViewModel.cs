namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// A group of comparison view models, one per input.
/// </summary>
public interface IComparisonGroupViewModel<out TViewModel> : IGroupViewModel<TViewModel>
	where TViewModel : class, IComparisonViewModel, IAnalysisBaseViewModel
{
}
