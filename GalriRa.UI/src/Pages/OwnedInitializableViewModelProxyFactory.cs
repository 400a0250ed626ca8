/*
 * Creates a proxy for the requested view model type using the proxy's parameterless constructor,
 * which resolves the typed view model factory from DependencyService.
 */
using Qualefen.ViewModels;
using System;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Pages;

#pragma warning disable CS0618

[ExcludeFromCodeCoverage]
[Obsolete("Use InitializableViewModelProxyFactory instead.")]
public class OwnedInitializableViewModelProxyFactory : IOwnedInitializableViewModelProxyFactory
{
    public IOwnedInitializableViewModelProxy Create<TViewModel>() where TViewModel : IInitializableViewModel
        => new OwnedInitializableViewModelProxy<TViewModel>();
}
#pragma warning restore CS0618
