/*
 * Pager view that holds paged children and, when the shown index changes, raises ViewChanged and
 * then asynchronously initializes the view model of the page becoming visible and uninitializes
 * the one leaving. Both index-change runs and binding-context runs go through the task runner and
 * enter a shared semaphore before touching the remembered indices or the children. One
 * cancellation synchronizer lets any new run cancel a binding-context run still waiting for the
 * semaphore; a second one cancels a running initialization when another starts or the view
 * disappears. The last indices handled are remembered so a repeated report of the same index does
 * no work.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.UI.Presentation;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.Initialization;
using Qualefen.Threading;
using Qualefen.ViewModels;

namespace GalriRa.UI.Controls;

/// <summary>
/// Control which represents ViewPage-like behaviour.
/// </summary>
[ContentProperty(nameof(Children))]
public class ViewPager : View
{
    /// <summary>
    /// The value creator gives each instance its own list, so children declared as XAML content go
    /// into this pager's list and are never shared between pagers.
    /// </summary>
    private static readonly BindablePropertyKey ChildrenPropertyKey = BindableProperty.CreateReadOnly(
        nameof(Children),
        typeof(IList<IPagedView>),
        typeof(ViewPager),
        null,
        defaultValueCreator: _ => new List<IPagedView>());
    public static readonly BindableProperty ChildrenProperty = ChildrenPropertyKey.BindableProperty;

    public static readonly BindableProperty CurrentIndexProperty = BindableProperty.Create(
        nameof(CurrentIndex),
        typeof(int?),
        typeof(ViewPager),
        null,
        BindingMode.OneWay);

    /// <summary>
    /// Shared by both kinds of run; only binding-context runs pass a token when waiting on it.
    /// </summary>
    private readonly Lazy<ISemaphoreSlim> m_semaphore;
    private readonly Lazy<ITaskRunner>    m_taskRunner;
    /// <summary>
    /// Each new run calls CancelAndCreateAsync on this, which cancels a binding-context run still
    /// waiting on the semaphore.
    /// </summary>
    private readonly Lazy<ICancellationSynchronizer> m_semaphoreCancellationSynchronizer;
    /// <summary>
    /// Supplies the token given to InitializeAsync; it is replaced on each initialization and
    /// cancelled on disappearing.
    /// </summary>
    private readonly Lazy<ICancellationSynchronizer> m_initCancellationSynchronizer;
    /// <summary>
    /// Last new index initialized, or -1 when no page is current; compared against the next index
    /// to skip repeats.
    /// </summary>
    private int m_previousNewIndex = -1;
    /// <summary>
    /// Last old index uninitialized, or -1 after a null old index; guards against uninitializing
    /// the same page twice.
    /// </summary>
    private int m_previousOldIndex = -1;

    /// <summary>
    /// Parameterless constructor for XAML; it resolves the semaphore, task runner and synchronizer
    /// factory from the MAUI DependencyService.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public ViewPager()
        : this(
          DependencyService.Resolve<Lazy<ISemaphoreSlim>>(),
          DependencyService.Resolve<Lazy<ITaskRunner>>(),
          DependencyService.Resolve<Lazy<Func<ICancellationSynchronizer>>>())
    {
    }

    /// <summary>
    /// Both synchronizers come from the same factory but are created lazily and separately, so each
    /// owns its own token source.
    /// </summary>
    internal ViewPager(Lazy<ISemaphoreSlim> semaphore, Lazy<ITaskRunner> taskRunner, Lazy<Func<ICancellationSynchronizer>> cancellationSynchronizerFactory)
    {
        cancellationSynchronizerFactory.ThrowIfNull(nameof(cancellationSynchronizerFactory));
        m_semaphore     = semaphore.ThrowIfNull(nameof(semaphore));
        m_taskRunner    = taskRunner.ThrowIfNull(nameof(taskRunner));
        m_semaphoreCancellationSynchronizer = new Lazy<ICancellationSynchronizer>(() =>
        {
            return cancellationSynchronizerFactory.Value.Invoke();
        });
        m_initCancellationSynchronizer = new Lazy<ICancellationSynchronizer>(() =>
        {
            return cancellationSynchronizerFactory.Value.Invoke();
        });
    }

    public event EventHandler<ValueChangedEventArgs<int?>>? ViewChanged;

    public int? CurrentIndex
    {
        get => (int?)GetValue(CurrentIndexProperty);
        set => SetValue(CurrentIndexProperty, value);
    }

    public IList<IPagedView> Children => (IList<IPagedView>)GetValue(ChildrenProperty);

    public bool InitializeChildren { get; set; } = true;

    public virtual void OnAppearing()
    {
        // Appearing is reported as a change from no page to the current one, so the current page
        // is initialized.
        OnViewChanged(null, CurrentIndex);
    }

    public virtual void OnDisappearing()
    {
        // Checking IsValueCreated avoids building a synchronizer just to cancel it when nothing
        // was ever initialized.
        if (m_initCancellationSynchronizer.IsValueCreated)
        {
            m_initCancellationSynchronizer.Value.Cancel();
        }
        // Then reports a change from the current page to none, which uninitializes it and resets
        // the new-index record.
        OnViewChanged(CurrentIndex, null);
    }

    public void OnViewChanged(int? oldIndex, int? newIndex)
    {
        // The event is raised synchronously, before the initialization work is queued and long
        // before it runs.
        ViewChanged?.Invoke(this, new ValueChangedEventArgs<int?>(oldIndex, newIndex));
        PerformInitialization(oldIndex, newIndex);
    }

    private void PerformInitialization(int? oldIndex, int? newIndex) 
    {
        if (InitializeChildren)
        {
            // Each run first cancels any earlier binding-context run still waiting for the semaphore.
            // Page changes wait without a token, so each one runs in order and none is skipped.
            m_taskRunner.Value.RunAsync(async () =>
            {
                // The returned source is not used for waiting; the call is made to cancel a
                // pending binding-context wait.
                var cancellationTokenSource = await m_semaphoreCancellationSynchronizer.Value.CancelAndCreateAsync().ConfigureAwait(false);
                try
                {
                    using (await m_semaphore.Value.EnterAsync(CancellationToken.None).ConfigureAwait(false))
                    {
                        // For example, moving from page 0 to 1 initializes page 1 once; another
                        // report of 1 is skipped until a null index resets the record to -1.
                        if (newIndex.HasValue && m_previousNewIndex != newIndex.Value)
                        {
                            // Cancels the token of any initialization still running before this
                            // one starts.
                            var initCancellationTokenSource = await m_initCancellationSynchronizer.Value.CancelAndCreateAsync().ConfigureAwait(false);
                            m_previousNewIndex = newIndex.Value;
                            // An out-of-range index yields null, so nothing is initialized, yet
                            // the index is still recorded.
                            if (Children.ElementAtOrDefault(newIndex.Value)?.ViewModel is IInitializableViewModel vm)
                            {
                                await vm.InitializeAsync(initCancellationTokenSource.Token).ConfigureAwait(false);
                            }
                        }
                        else if (newIndex is null)
                        {
                            m_previousNewIndex = -1;
                        }

                        if (oldIndex.HasValue && m_previousOldIndex != oldIndex.Value)
                        {
                            m_previousOldIndex = oldIndex.Value;
                            if (Children.ElementAtOrDefault(oldIndex.Value)?.ViewModel is IInitializableViewModel vm)
                            {
                                // Uninitialization gets no token, so later runs cannot cut it
                                // short.
                                await vm.UninitializeAsync(CancellationToken.None).ConfigureAwait(false);
                            }
                        }
                        else if (oldIndex is null)
                        {
                            m_previousOldIndex = -1;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // no-op
                }
            });
        }
    }

    protected override void OnBindingContextChanged()
    {
        // Every child receives the new context before any initialization work is scheduled.
        foreach (var child in Children)
        {
            child.BindingContext = BindingContext;
        }

        if (InitializeChildren)
        {
            m_taskRunner.Value.RunAsync(async () =>
            {
                // This run waits with the new token, so a later run cancels it while it is still
                // queued and rapid context changes collapse to the latest one.
                var cancellationTokenSource = await m_semaphoreCancellationSynchronizer.Value.CancelAndCreateAsync().ConfigureAwait(false);
                try
                {
                    using (await m_semaphore.Value.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false))
                    {
                        // Read under the semaphore; -1 means no page is current, so nothing is
                        // re-initialized.
                        var previousNewIndex = m_previousNewIndex;
                        if (previousNewIndex != -1)
                        {
                            var initCancellationTokenSource = await m_initCancellationSynchronizer.Value.CancelAndCreateAsync().ConfigureAwait(false);
                            if (Children.ElementAtOrDefault(previousNewIndex)?.ViewModel is IInitializableViewModel vm)
                            {
                                await vm.InitializeAsync(initCancellationTokenSource.Token).ConfigureAwait(false);
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // no-op
                }
            });
        }

        // The base handler runs last, after the children have the new context and the run is
        // queued.
        base.OnBindingContextChanged();
    }
}
