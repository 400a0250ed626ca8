using System.Diagnostics.CodeAnalysis;
using Autofac;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;
using Qualefen.ViewModels;
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Pages
{
	/// <summary>
	/// Provides a view model proxy that can be initialized and uninitialized.
	/// </summary>
	public abstract class InitializableViewModelProxy : IInitializableViewModelProxy
	{
		private bool m_isDisposed;
		private readonly Lazy<OwnedInitializableViewModel> m_viewModel;

		/// <summary>
		/// Creates a new view model associated with the proxy.
		/// </summary>
		protected abstract OwnedInitializableViewModel CreateViewModel();

		/// <summary>
		/// Initializes a new instance of <see cref="InitializableViewModelProxy"/>.
		/// </summary>
		protected InitializableViewModelProxy()
		{
			// ExecutionAndPublication guarantees CreateViewModel runs at most once even when
			// ViewModel is read from several threads.
			m_viewModel = new Lazy<OwnedInitializableViewModel>(CreateViewModel, LazyThreadSafetyMode.ExecutionAndPublication);
		}

		/// <inheritdoc/>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <inheritdoc cref="Dispose()"/>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && !m_isDisposed)
			{
				m_isDisposed = true;

				// Avoids creating a view model just to dispose it when ViewModel was never read.
				if (m_viewModel.IsValueCreated)
				{
					// Disposing the owner rather than the view model releases everything resolved
					// with it.
					m_viewModel.Value.OwnedDisposable.Dispose();
				}
			}
		}

		/// <inheritdoc/>
		public IInitializableViewModel ViewModel => m_viewModel.Value.ViewModel;

		/// <summary>
		/// Pairs a view model with the disposable that owns it.
		/// </summary>
		[ExcludeFromCodeCoverage]
		protected record OwnedInitializableViewModel(IDisposable OwnedDisposable, IInitializableViewModel ViewModel);
	}

	/// <summary>
	/// Provides a view model proxy that can be initialized and uninitialized.
	/// </summary>
	/// <typeparam name="TViewModel">The type of the actual view model.</typeparam>
	public class InitializableViewModelProxy<TViewModel> : InitializableViewModelProxy where TViewModel : IInitializableViewModel
	{
		/// <summary>
		/// Lazy so resolving the factory is deferred until the view model is first needed.
		/// </summary>
		private readonly Lazy<Func<Owned<TViewModel>>> m_viewModelFactory;

		/// <summary>
		/// Initializes a new instance of <see cref="InitializableViewModelProxy"/>.
		/// </summary>
		[ExcludeFromCodeCoverage]
		[Obsolete("Use InitializableViewModelProxy(ILifetimeScope scope) instead")]
		public InitializableViewModelProxy() : this(new Lazy<Func<Owned<TViewModel>>>(() => DependencyService.Resolve<Func<Owned<TViewModel>>>()!,
																					  LazyThreadSafetyMode.ExecutionAndPublication))
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="InitializableViewModelProxy"/>.
		/// </summary>
		/// <param name="viewModelFactory">The factory that creates the actual view model.</param>
		public InitializableViewModelProxy(Lazy<Func<Owned<TViewModel>>> viewModelFactory)
		{
			m_viewModelFactory = ThrowHelper.ThrowIfNull(viewModelFactory);
		}

		/// <inheritdoc/>
		protected override OwnedInitializableViewModel CreateViewModel()
		{
			// Each call makes a new owned instance; the base Lazy ensures this happens once per
			// proxy.
			var owned = m_viewModelFactory.Value();
			// The Owned wrapper is kept as the disposable so the base class disposes it together
			// with its dependencies.
			return new OwnedInitializableViewModel(owned, owned.Value);
		}
	}
}
