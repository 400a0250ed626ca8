/*
 * Builds view model proxies for a given view model type, either from a factory passed in or from
 * one resolved through DependencyService when the proxy first creates its view model.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;
using Qualefen.ViewModels;

namespace GalriRa.UI.Pages
{
	/// <summary>
	/// Provides a factory that creates <see cref="IInitializableViewModelProxy"/>.
	/// </summary>
	public class InitializableViewModelProxyFactory : IInitializableViewModelProxyFactory
	{
		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		[Obsolete("Use new InitializableViewModelProxy(ILifetimeScope) instead.")]
		public IInitializableViewModelProxy Create<TViewModel>() where TViewModel : IInitializableViewModel => new InitializableViewModelProxy<TViewModel>();

		/// <inheritdoc/>
		[Obsolete("Use new InitializableViewModelProxy(ILifetimeScope) instead.")]
		public IInitializableViewModelProxy Create<TViewModel>(Func<Owned<TViewModel>> viewModelFactory) where TViewModel : IInitializableViewModel
		{
			// The proxy constructor checks only the Lazy wrapper, so a null factory is caught here
			// instead of failing later when the view model is first created.
			ThrowHelper.ThrowIfNull(viewModelFactory);
			// The view model is created only on first access of the proxy's ViewModel, and it is
			// disposed with the proxy.
			return new InitializableViewModelProxy<TViewModel>(new Lazy<Func<Owned<TViewModel>>>(() => viewModelFactory, LazyThreadSafetyMode.ExecutionAndPublication));
		}
	}
}
