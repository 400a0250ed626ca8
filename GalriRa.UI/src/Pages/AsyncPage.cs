using System.Diagnostics.CodeAnalysis;
using Autofac;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.UI.Pages
{
	/// <summary>
	/// Represents a page that initializes its binding context asynchronously.
	/// </summary>
	public abstract class AsyncPage : ContentPage, IDisposable
	{
		private readonly Lazy<ISemaphoreSlim> m_semaphore;
		private readonly Lazy<ICancellationSynchronizer> m_cancellationSynchronizer;
		private readonly Lazy<ITaskRunner> m_taskRunner;
		private readonly Lazy<IDispatcher> m_dispatcher;
		private readonly Func<IInitializableViewModelProxy>? m_bindingContextFactory;
		private readonly ILifetimeScope? m_scope;
		private readonly Func<ILifetimeScope, IInitializableViewModelProxy>? m_bindingContextWithLifetimeScopeFactory;
		private bool m_hasAppeared;
		private IInitializableViewModelProxy? m_viewModelProxy;
		private bool m_isDisposed;

		/// <summary>
		/// Initializes a new instance of <see cref="AsyncPage"/>.
		/// </summary>
		/// <param name="bindingContextFactory">The factory used to create the binding context.</param>
		[ExcludeFromCodeCoverage]
		protected AsyncPage(Func<IInitializableViewModelProxy> bindingContextFactory) : this(bindingContextFactory,
																							 DependencyService.Resolve<Lazy<ISemaphoreSlim>>()!,
																							 DependencyService.Resolve<Lazy<ICancellationSynchronizer>>()!,
																							 DependencyService.Resolve<Lazy<ITaskRunner>>()!,
																							 DependencyService.Resolve<Lazy<IDispatcher>>()!)
		{ }

		/// <summary>
		/// Initializes a new instance of <see cref="AsyncPage"/>.
		/// </summary>
		/// <param name="bindingContextFactory">The factory used to create the binding context.</param>
		/// <param name="semaphore">The semaphore used to synchronize access to the page.</param>
		/// <param name="cancellationSynchronizer">The cancellation synchronizer used to synchronize cancellation of the page.</param>
		/// <param name="taskRunner">The task runner used to run tasks on the page.</param>
		/// <param name="dispatcher">The dispatcher used to dispatch actions on the page.</param>
		internal AsyncPage(Func<IInitializableViewModelProxy> bindingContextFactory,
						   Lazy<ISemaphoreSlim> semaphore,
						   Lazy<ICancellationSynchronizer> cancellationSynchronizer,
						   Lazy<ITaskRunner> taskRunner,
						   Lazy<IDispatcher> dispatcher)
		{
			// This constructor leaves m_scope and the scope factory null, so OnAppearing falls
			// back to m_bindingContextFactory.
			m_bindingContextFactory = ThrowHelper.ThrowIfNull(bindingContextFactory);
			m_semaphore = ThrowHelper.ThrowIfNull(semaphore);
			m_cancellationSynchronizer = ThrowHelper.ThrowIfNull(cancellationSynchronizer);
			m_taskRunner = ThrowHelper.ThrowIfNull(taskRunner);
			m_dispatcher = ThrowHelper.ThrowIfNull(dispatcher);
		}

		/// <summary>
		/// Initializes a new instance of <see cref="AsyncPage"/>.
		/// </summary>
		/// <param name="scope">The lifetime scope used to create the binding context.</param>
		/// <param name="bindingContextFactory">The factory used to create the binding context.</param>
		[ExcludeFromCodeCoverage]
		protected AsyncPage(ILifetimeScope scope, Func<ILifetimeScope, IInitializableViewModelProxy> bindingContextFactory)
							: this(scope.Resolve<Lazy<ISemaphoreSlim>>(),
								   scope.Resolve<Lazy<ICancellationSynchronizer>>(),
								   scope.Resolve<Lazy<ITaskRunner>>(),
								   scope.Resolve<Lazy<IDispatcher>>())
		{
			// The scope factory is checked before m_bindingContextFactory in OnAppearing, so on
			// this path the scope form is the one used.
			m_scope = ThrowHelper.ThrowIfNull(scope);
			m_bindingContextWithLifetimeScopeFactory = ThrowHelper.ThrowIfNull(bindingContextFactory);
		}

		/// <summary>
		/// Initializes a new instance of <see cref="AsyncPage"/>.
		/// </summary>
		/// <param name="semaphore">The semaphore used to synchronize access to the page.</param>
		/// <param name="cancellationSynchronizer">The cancellation synchronizer used to synchronize cancellation of the page.</param>
		/// <param name="taskRunner">The task runner used to run tasks on the page.</param>
		/// <param name="dispatcher">The dispatcher used to dispatch actions on the page.</param>
		internal AsyncPage(Lazy<ISemaphoreSlim> semaphore,
						   Lazy<ICancellationSynchronizer> cancellationSynchronizer,
						   Lazy<ITaskRunner> taskRunner,
						   Lazy<IDispatcher> dispatcher)
		{
			m_semaphore = ThrowHelper.ThrowIfNull(semaphore);
			m_cancellationSynchronizer = ThrowHelper.ThrowIfNull(cancellationSynchronizer);
			m_taskRunner = ThrowHelper.ThrowIfNull(taskRunner);
			m_dispatcher = ThrowHelper.ThrowIfNull(dispatcher);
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

				// Disposes the proxy, and through it the owned view model; the semaphore and other
				// dependencies are not disposed here.
				m_viewModelProxy?.Dispose();
			}
		}

		/// <inheritdoc/>
		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Serializes this body with the OnDisappearing body, so initialization and
			// uninitialization of the view model never overlap. The wait is queued here, on the UI
			// thread, so the bodies take the semaphore in the order the page events came.
			var entering = m_semaphore.Value.EnterAsync();

			m_taskRunner.Value.RunAsync(async () =>
			{
				using var _ = await entering.ConfigureAwait(false);

				// Repeated appearing without a disappearing in between does nothing;
				// OnDisappearing resets this flag.
				if (!m_hasAppeared)
				{
					try
					{
						// Set initializing to true to indicate that the page is initializing.
						m_dispatcher.Value.Invoke(() => IsInitializing = true);
						// Set before any await, so a second appearing queued on the semaphore sees
						// it and skips.
						m_hasAppeared = true;

						// Cancel any ongoing cancellation.
						var source = await m_cancellationSynchronizer.Value.CancelAndCreateAsync().ConfigureAwait(false);

						// Stays completed when the binding context already exists, making the
						// later await a no-op.
						var bindingContextWork = Task.CompletedTask;

						// Create the binding context if it hasn't been created yet.
						if (!HasBindingContext)
						{
							// Both the scope and its factory must be present; otherwise the
							// scope-free factory is tried.
							if (m_bindingContextWithLifetimeScopeFactory is not null && m_scope is not null)
							{
								m_viewModelProxy = m_bindingContextWithLifetimeScopeFactory(m_scope);
							}
							else if (m_bindingContextFactory is not null)
							{
								m_viewModelProxy = m_bindingContextFactory();
							}

							// Create a task completion source to wait for the binding context to be set after regaining the UI thread.
							var contextTcs = new TaskCompletionSource<bool>(false);
							// BindingContext and HasBindingContext are bindable properties, so
							// they are set through the dispatcher while this body runs off the UI
							// thread.
							m_dispatcher.Value.Invoke(() =>
							{
								if (m_viewModelProxy is not null)
								{
									BindingContext = m_viewModelProxy.ViewModel;
									HasBindingContext = true;
								}

								// Completed even when no proxy was created, so the await on
								// bindingContextWork cannot hang.
								contextTcs.SetResult(true);
							});

							// Wait for the binding context to be set after regaining the UI thread.
							bindingContextWork = contextTcs.Task;
						}

						// Cancellation is swallowed so a page hidden mid-initialization still
						// clears IsInitializing and reaches the await below without faulting.
						try
						{
							// Initialize the binding context.
							if (m_viewModelProxy is not null)
							{
								// The token comes from the synchronizer, so OnDisappearing can
								// cancel a slow initialization before it takes the semaphore.
								await m_viewModelProxy.ViewModel.InitializeAsync(source.Token).ConfigureAwait(false);
							}
						}
						catch (OperationCanceledException)
						{ }

						// Wait for the binding context to be set after regaining the UI thread.
						// Do this after initializing the binding context so the binding context can be set soon as possible before the next operation.
						await bindingContextWork.ConfigureAwait(false);
					}
					finally
					{
						// Runs on every outcome, including exceptions from the factories or
						// InitializeAsync, so the page never stays marked as initializing.
						m_dispatcher.Value.Invoke(() => IsInitializing = false);
					}
				}
			});
		}

		/// <inheritdoc/>
		protected override void OnDisappearing()
		{
			// Cancel happens before awaiting the semaphore; awaiting first would wait behind an
			// initialization that only this cancellation can stop.
			base.OnDisappearing();

			// Queued before a later appearing can queue, so that appearing initializes after this
			// uninitializes instead of being skipped ahead of it.
			var entering = m_semaphore.Value.EnterAsync();

			m_taskRunner.Value.RunAsync(async () =>
			{
				// Cancel any ongoing cancellation.
				await m_cancellationSynchronizer.Value.CancelAsync().ConfigureAwait(false);

				using var _ = await entering.ConfigureAwait(false);

				// Uninitializes only after a matching appearing; the view model and binding
				// context are kept so the next appearing reuses them.
				if (m_hasAppeared)
				{
					m_hasAppeared = false;

					if (m_viewModelProxy is not null)
					{
						await m_viewModelProxy.ViewModel.UninitializeAsync().ConfigureAwait(false);
					}
				}
			});
		}

		#region HasBindingContext
		/// <summary>
		/// Backing <see cref="BindableProperty"/> for the <see cref="HasBindingContext"/> property.
		/// </summary>
		public static readonly BindableProperty HasBindingContextProperty = BindableProperty.Create(nameof(HasBindingContext), typeof(bool), typeof(AsyncPage),
																									false,
																									BindingMode.OneWay);

		/// <summary>
		/// Gets whether the page has a binding context.
		/// </summary>
		public bool HasBindingContext
		{
			// Guards OnAppearing from creating a second view model once the first has been bound.
			get => (bool)GetValue(HasBindingContextProperty);
			set => SetValue(HasBindingContextProperty, value);
		}
		#endregion

		#region IsInitializing
		/// <summary>
		/// Backing <see cref="BindableProperty"/> for the <see cref="IsInitializing"/> property.
		/// </summary>
		public static readonly BindableProperty IsInitializingProperty = BindableProperty.Create(nameof(IsInitializing), typeof(bool), typeof(AsyncPage),
																								 false,
																								 BindingMode.OneWay);

		/// <summary>
		/// Gets whether or not the page is initializing.
		/// </summary>
		public bool IsInitializing
		{
			// Private setter: only the appearing logic changes it, always through the dispatcher.
			get => (bool)GetValue(IsInitializingProperty);
			private set => SetValue(IsInitializingProperty, value);
		}
		#endregion
	}
}
