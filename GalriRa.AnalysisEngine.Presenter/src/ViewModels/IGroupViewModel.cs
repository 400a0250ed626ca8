using Qualefen.ViewModels;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// A group of view models, whatever their type.
/// </summary>
public interface IGroupViewModel : IAnalysisBaseViewModel
{
}

/// <summary>
/// TViewModel is covariant, so a group of a derived view model type can be used as a group of its
/// base type.
/// </summary>
public interface IGroupViewModel<out TViewModel> : IGroupViewModel, IAnalysisBaseViewModel
	where TViewModel : class, IAnalysisBaseViewModel
{
	/// <summary>
	/// The view models in the group.
	/// </summary>
	IEnumerable<TViewModel> Members { get; }
	/// <summary>
	/// Indicates whether the group has an outing.
	/// </summary>
	bool HasOuting { get; }
}
