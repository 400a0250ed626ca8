/*
 * Implements the proxy by calling an Autofac factory that produces an Owned view model for a given
 * initializer. The parameterless constructor resolves that factory from DependencyService.
 */
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;
using Qualefen.Initialization;
using Qualefen.ViewModels;
using Microsoft.Maui.Hosting;
using System;

namespace GalriRa.UI.Pages;

#pragma warning disable CS0618

[Obsolete("Use InitializableViewModelProxy<TViewModel> instead.")]
public class OwnedInitializableViewModelProxy<TViewModel>(
    Func<IInitializer,
         Owned<TViewModel>> viewModelFactory) : OwnedInitializableViewModelProxy
    where TViewModel : IInitializableViewModel
{
    private readonly Func<IInitializer, Owned<TViewModel>> m_viewModelFactory =
        viewModelFactory.ThrowIfNull();

    /// <summary>
    /// Resolution happens at construction, so a missing registration fails here rather than at
    /// Initialize.
    /// </summary>
    public OwnedInitializableViewModelProxy()
        : this(DependencyService.Resolve<Func<IInitializer, Owned<TViewModel>>>())
    { }

    protected override OwnedInitializableViewModel CreateViewModel(IInitializer initializer)
    {
        Owned<TViewModel> viewModel = m_viewModelFactory(initializer);
        // The Owned wrapper is stored as the disposable, so disposing the proxy ends the Autofac
        // lifetime scope that created the view model and everything it depends on.
        return new OwnedInitializableViewModel(viewModel, viewModel.Value);
    }
}
#pragma warning restore CS0618
