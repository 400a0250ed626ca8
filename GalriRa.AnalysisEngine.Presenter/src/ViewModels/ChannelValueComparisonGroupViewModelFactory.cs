/*
 * Builds a generic comparison group view model from tags; TViewModel must be a class implementing
 * IChannelValueComparisonViewModel.
 */
namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

public delegate IChannelValueComparisonGroupViewModel<TViewModel>
	ChannelValueComparisonGroupViewModelFactory
	<TViewModel>(IEnumerable<string> tags)
	where TViewModel : class, IChannelValueComparisonViewModel;
