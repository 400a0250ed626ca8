namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// A group of channel value comparisons, one per tag.
/// </summary>
public interface IChannelValueComparisonGroupViewModel<out TViewModel> : IComparisonGroupViewModel<TViewModel>
	where TViewModel : class, IChannelValueComparisonViewModel
{
}
