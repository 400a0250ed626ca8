/*
 * Creates view model proxies either from the view model type alone or from a supplied factory that
 * returns an Autofac Owned instance.
 */
using Qualefen.ViewModels;
using System;

namespace GalriRa.UI.Pages;

public interface IInitializableViewModelProxyFactory
{
    IInitializableViewModelProxy Create<TViewModel>() where TViewModel : IInitializableViewModel;


    IInitializableViewModelProxy Create<TViewModel>(Func<Autofac.Features.OwnedInstances.Owned<TViewModel>> viewModelFactory) where TViewModel : IInitializableViewModel;
}
