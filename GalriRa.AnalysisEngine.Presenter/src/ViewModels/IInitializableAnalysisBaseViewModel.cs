using Qualefen.Initialization;
using Qualefen.ViewModels;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// A base view model whose children can be added and removed after it is created.
/// </summary>
public interface IInitializableAnalysisBaseViewModel : IAnalysisBaseViewModel
{
	/// <summary>
	/// Adds a view model to the children.
	/// </summary>
	/// <param name="viewModel">A view model to add to the children.</param>
	void AddChild(IInitializableViewModel viewModel);
	
	/// <summary>
	/// Removes the specified view model from the children.  
	/// </summary>
	/// <param name="viewModel">The view model to remove from the children.</param>
	/// <returns>true if the view model was removed from the children; otherwise, false.</returns>
	bool RemoveChild(IInitializableViewModel viewModel);
}
