/*
 * Wraps a view model together with the disposable that owns its lifetime. The view model is
 * created only when Initialize is called, by a subclass's CreateViewModel, and Dispose releases
 * that owner once.
 */
using Autofac.Features.OwnedInstances;
using Qualefen.Initialization;
using Qualefen.ViewModels;
using System;

namespace GalriRa.UI.Pages;

#pragma warning disable CS0618

[Obsolete("Use InitializableViewModelProxy instead.")]
public abstract class OwnedInitializableViewModelProxy : IOwnedInitializableViewModelProxy
{
    private bool m_isDisposed;

    /// <summary>
    /// Holds a default value until Initialize runs, so ViewModel returns null and Dispose has
    /// nothing to release before then.
    /// </summary>
    private OwnedInitializableViewModel m_viewModel;

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            // The owner may be null, in which case nothing is released and the view model itself
            // is not disposed here.
            m_viewModel.OwnedDisposable?.Dispose();
        }
    }

    public IInitializableViewModel ViewModel => m_viewModel.ViewModel;

    public void Initialize(IInitializer initializer)
    {
        // A non-null ViewModel means Initialize has already run; a second call throws instead of
        // replacing and leaking the first instance.
        if (ViewModel != null)
        {
            throw new InvalidOperationException("The proxy has already been initialized");
        }

        m_viewModel = CreateViewModel(initializer);
    }

    protected abstract OwnedInitializableViewModel CreateViewModel(IInitializer initializer);

    /// <summary>
    /// Pairs the lifetime owner with the view model it produced so both are created together and
    /// kept together.
    /// </summary>
    protected readonly record struct OwnedInitializableViewModel(IDisposable? OwnedDisposable,
                                                                 IInitializableViewModel ViewModel);
}
#pragma warning restore CS0618
