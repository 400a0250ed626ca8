/*
 * Hosts a view model on a MAUI page and raises initialize and uninitialize callbacks on an
 * IProxyingInitializer as the page appears and disappears. Older constructors set the binding
 * context directly, and those paths handle appearing inline on the UI thread. The constructor that
 * takes a semaphore and task runner instead builds the view model on a background task, either at
 * construction (Async) or on first appearance (AsyncOnAppearing). In that mode, every change to
 * m_hasAppeared and m_hasBindingContext happens while holding the shared semaphore, so
 * construction and appearing can finish in either order. UI-bound properties are marshalled back
 * through Dispatcher.
 */
using Autofac.Features.OwnedInstances;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Initialization;
using Qualefen.Threading;
using Interlocked = System.Threading.Interlocked;
using Qualefen.ViewModels;
using Microsoft.Maui.Hosting;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Pages;

#pragma warning disable CS0618

[Obsolete("Use AsyncPage instead.")]
[ExcludeFromCodeCoverage]
public abstract class InitializingPage : ContentPage, IInitializer, IDisposable
{
    /// <summary>
    /// Starts false and turns true once a view model has been assigned, so XAML can bind to it, for
    /// example to hide content until the asynchronous setup finishes.
    /// </summary>
    public static readonly BindableProperty HasBindingContextProperty = BindableProperty.Create(
        nameof(HasBindingContext), typeof(bool), typeof(InitializingPage), false, BindingMode.OneWay);

    private bool m_isDisposed;

    /// <summary>
    /// Receives OnInitialize and OnUninitialize calls; ExchangeInitializer can swap it atomically,
    /// and a null value turns both calls into no-ops.
    /// </summary>
    private IProxyingInitializer? m_initializer;

    /// <summary>
    /// True between an appearance that has been handled and the next disappearance; a repeated
    /// OnAppearing without an OnDisappearing in between does not initialize twice.
    /// </summary>
    internal bool m_hasAppeared;

    private bool m_hasBindingContext;

    private IOwnedInitializableViewModelProxy? m_viewModelProxy;

    /// <summary>
    /// Null for the constructors without a semaphore, so the Async check in Uninitializing never
    /// matches for them.
    /// </summary>
    private readonly AsyncBindingContextInitMode? m_bindingContextInitMode;

    /// <summary>
    /// Kept only in AsyncOnAppearing mode, where the view model is built on the first appearance
    /// instead of at construction.
    /// </summary>
    private readonly Func<IOwnedInitializableViewModelProxy>? m_viewModelProxyFactory;

    private readonly ITaskRunner? m_taskRunner;

    /// <summary>
    /// Serializes the background work started by the constructor, OnAppearing and OnDisappearing,
    /// which all read and write the appearance and binding-context flags.
    /// </summary>
    private readonly ISemaphoreSlim? m_semaphore;

    #region Delegating Constructors

    [Obsolete("Use InitializingPage(Func<IOwnedInitializableViewModelProxy>) instead.")]
    protected InitializingPage([ValidatedNotNull] Func<IInitializer, IInitializableViewModel> initializableViewModelFactory)
    {
        _ = initializableViewModelFactory.ThrowIfNull();

        // The same resolved initializer is handed to the view model factory and later receives the
        // page's lifecycle calls.
        m_initializer = DependencyService.Resolve<IProxyingInitializer>();
        BindingContext = initializableViewModelFactory(m_initializer);
    }

    [Obsolete("Use InitializingPage(Func<IOwnedInitializableViewModelProxy>) instead.")]
    protected InitializingPage(IInitializableViewModel viewModel, IProxyingInitializer initializer)
    {
        m_initializer = initializer;
        BindingContext = viewModel;
    }

    #endregion Delegating Constructors

    protected InitializingPage([ValidatedNotNull] Func<IOwnedInitializableViewModelProxy> viewModelProxyFactory)
    {
        // The proxy is created, initialized with the initializer, and then queried for ViewModel
        // in that order, because its ViewModel is only set by Initialize.
        m_viewModelProxy = viewModelProxyFactory.ThrowIfNull().Invoke();
        m_bindingContextInitMode = default;
        m_initializer = DependencyService.Resolve<IProxyingInitializer>();

        m_viewModelProxy.Initialize(m_initializer);
        BindingContext = m_viewModelProxy.ViewModel;
        HasBindingContext = true;
    }

    protected InitializingPage([ValidatedNotNull] Func<IOwnedInitializableViewModelProxy> viewModelProxyFactory,
                               [ValidatedNotNull] ISemaphoreSlim semaphore,
                               [ValidatedNotNull] ITaskRunner taskRunner,
                               AsyncBindingContextInitMode asyncBindingContextInitializationMode = AsyncBindingContextInitMode.Async)
    {
        viewModelProxyFactory.ThrowIfNull();
        m_taskRunner = taskRunner.ThrowIfNull();
        m_semaphore = semaphore.ThrowIfNull();

        m_initializer = DependencyService.Resolve<IProxyingInitializer>();

        m_bindingContextInitMode = asyncBindingContextInitializationMode;
        // Neither branch sets the binding context synchronously, so HasBindingContext stays false
        // when this constructor returns.
        switch (m_bindingContextInitMode)
        {
            case AsyncBindingContextInitMode.Async:
                taskRunner.RunAsync(async () =>
                {
                    // Runs before the semaphore is taken; only the flag updates below are guarded.
                    SetupBindingContext(viewModelProxyFactory);

                    using Owned<ISemaphoreSlimGuard> guard = await m_semaphore.EnterAsync().ConfigureAwait(false);
                    // Set under the lock so OnAppearing sees a consistent pair of flags: if the
                    // page appeared first, this task starts initialization; otherwise OnAppearing
                    // will.
                    m_hasBindingContext = true;
                    // The bindable property must be changed on the UI thread, while the private
                    // flag is updated right away for the lock-protected logic.
                    _ = Dispatcher.Dispatch(() => HasBindingContext = true);

                    if (m_hasAppeared)
                    {
                        Initialization();
                    }
                });
                break;

            case AsyncBindingContextInitMode.AsyncOnAppearing:
                // The factory is stored without being called; OnAppearing calls it once, on the
                // first appearance.
                m_viewModelProxyFactory = viewModelProxyFactory;
                break;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Only the owned proxy is disposed here; the initializer is not disposed.
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            m_viewModelProxy?.Dispose();
        }
    }

    #region Obsolete Event Properties

    [Obsolete("Use the IInitializer provided at viewmodel construction time instead.")]
    public event EventHandler? Initialize;

    [Obsolete("Use the IInitializer provided at viewmodel construction time instead.")]
    public event EventHandler? Uninitialize;

    #endregion Obsolete Event Properties

    /// <summary>
    /// Returns the previous initializer, so a caller can install its own and restore the old one
    /// later.
    /// </summary>
    public IProxyingInitializer? ExchangeInitializer(IProxyingInitializer? initializer) => Interlocked.Exchange(ref m_initializer, initializer);

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Both fields are set only by the semaphore constructor, so this test selects the
        // asynchronous lifecycle.
        if (m_taskRunner != null && m_semaphore != null)
        {
            m_taskRunner.RunAsync(async () =>
            {
                using (Owned<ISemaphoreSlimGuard> guard = await m_semaphore.EnterAsync().ConfigureAwait(false))
                {
                    // Example in Async mode: if the page appears before the construction task
                    // finishes, m_hasBindingContext is false here, so nothing runs; the
                    // construction task then sees m_hasAppeared and calls Initialization. This
                    // gives one call whichever order they finish in.
                    if (!m_hasAppeared)
                    {
                        m_hasAppeared = true;

                        switch (m_bindingContextInitMode)
                        {
                            case AsyncBindingContextInitMode.Async:
                                if (m_hasBindingContext)
                                {
                                    Initialization();
                                }
                                break;

                            case AsyncBindingContextInitMode.AsyncOnAppearing:
                                // The context is built only on the first appearance; on later
                                // appearances it already exists, and initialization simply runs
                                // again.
                                if (!m_hasBindingContext && m_viewModelProxyFactory != null)
                                {
                                    SetupBindingContext(m_viewModelProxyFactory);
                                    m_hasBindingContext = true;
                                    _ = Dispatcher.Dispatch(() => HasBindingContext = true);
                                }

                                Initialization();
                                break;
                        }
                    }
                }
            });
        }
        else
        {
            // The synchronous path has no lock; it relies on appearing and disappearing being
            // raised on the UI thread.
            if (!m_hasAppeared)
            {
                m_hasAppeared = true;
                Initialization();
            }
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (m_taskRunner != null && m_semaphore != null)
        {
            m_taskRunner.RunAsync(async () =>
            {
                using (Owned<ISemaphoreSlimGuard> guard = await m_semaphore.EnterAsync().ConfigureAwait(false))
                {
                    // Taking the same lock makes uninitialization wait for any pending
                    // initialization, keeping the callbacks in order.
                    Uninitializing();
                }
            });
        }
        else
        {
            Uninitializing();
        }
    }

    public bool HasBindingContext
    {
        get => (bool)GetValue(HasBindingContextProperty);
        set => SetValue(HasBindingContextProperty, value);
    }

    /// <summary>
    /// Builds the view model on the calling (possibly background) thread, then sets BindingContext
    /// through the dispatcher.
    /// </summary>
    private void SetupBindingContext(Func<IOwnedInitializableViewModelProxy> viewModelProxyFactory)
    {
        m_viewModelProxy = viewModelProxyFactory.Invoke();

        // With no initializer, the proxy's Initialize is never called, so its ViewModel stays
        // unset.
        if (m_initializer != null)
        {
            m_viewModelProxy.Initialize(m_initializer);
        }

        // The lambda reads m_viewModelProxy when it runs on the UI thread, not when it is queued.
        _ = Dispatcher.Dispatch(() => BindingContext = m_viewModelProxy.ViewModel);
    }

    private void Initialization()
    {
        // Calls the injected initializer first and then the obsolete Initialize event.
        m_initializer?.OnInitialize();
        Initialize?.Invoke(this, EventArgs.Empty);
    }

    private void Uninitializing()
    {
        if (m_hasAppeared)
        {
            m_hasAppeared = false;

            // In Async mode, if the view model never finished building, Initialization was never
            // called, so uninitializing is skipped to keep the callbacks paired; m_hasAppeared is
            // still reset.
            if (m_bindingContextInitMode == AsyncBindingContextInitMode.Async && !m_hasBindingContext)
            {
                return;
            }

            m_initializer?.OnUninitialize();
            Uninitialize?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum AsyncBindingContextInitMode
    {
        Async,
        AsyncOnAppearing
    }
}

#pragma warning restore CS0618
