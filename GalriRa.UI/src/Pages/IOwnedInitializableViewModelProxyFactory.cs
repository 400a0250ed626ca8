/*
 * Creates owned view model proxies for a given view model type.
 */
using Qualefen.ViewModels;

namespace GalriRa.UI.Pages;

public interface IOwnedInitializableViewModelProxyFactory
{
    IOwnedInitializableViewModelProxy Create<TViewModel>() where TViewModel : IInitializableViewModel;
}
