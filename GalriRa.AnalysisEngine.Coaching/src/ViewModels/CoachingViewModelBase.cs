/*
 * Serves as the base for coaching view models that follow the shared coaching session. On first
 * initialization it attaches to the session's current-context and unit-scheme change events, and
 * it detaches when the last initialization is undone. A counter pairs InitializeAsync with
 * UninitializeAsync, so only the step from zero to one runs OnInitializeAsync, and only the step
 * from one to zero runs OnUninitializeAsync. One semaphore lets only one of initialize,
 * uninitialize or a change callback run at a time. Each kind of request has its own cancellation
 * synchronizer, so a new request cancels a pending one of the same kind without touching the
 * others.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.Sessions;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Presentation;
using Qualefen.Threading;
using Qualefen.Attributes;
using Interlocked = System.Threading.Interlocked;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

[SuppressMessage("Design", "CA1001:Types that have disposable fields should themselves be disposable", Justification = "View models are disposable")]
public abstract class CoachingViewModelBase : NotificationObject, ICoachingViewModelBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Lazy, so the session is resolved only on first use of CoachingSession.
    /// </summary>
    private readonly Lazy<ICoachingSession> m_coachingSession;
    private readonly Lazy<ILogger> m_logger;
    private readonly ISemaphoreSlim m_semaphore;
    /// <summary>
    /// Separate synchronizers keep, for example, a new context change from cancelling a unit-scheme
    /// update that is still pending.
    /// </summary>
    private readonly ICancellationSynchronizer m_initCancellationSynchronizer;
    private readonly ICancellationSynchronizer m_currentContextChangedCancellationSynchronizer;
    private readonly ICancellationSynchronizer m_unitSchemeChangedCancellationSynchronizer;

    private bool m_isDisposed;
    private bool m_isBusy;
    /// <summary>
    /// Counts InitializeAsync calls not yet matched by UninitializeAsync; it is changed only
    /// through Interlocked.
    /// </summary>
    private volatile int m_initializeCount;

    #endregion

    #region Constructors and destructors

    protected CoachingViewModelBase(
        [ValidatedNotNull] Lazy<ICoachingSession> coachingSession,
        [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
        [ValidatedNotNull] Lazy<ILogger> logger,
        [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
        [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
        : base(dispatcher)
    {
        semaphoreFactory.ThrowIfNull();

        m_coachingSession = coachingSession.ThrowIfNull();
        m_logger = logger.ThrowIfNull();
        // Kept so derived classes can create their own synchronizers for their own cancellable
        // work.
        CancellationTokenSynchronizerFactory = cancellationSynchronizerFactory.ThrowIfNull();

        m_initCancellationSynchronizer = cancellationSynchronizerFactory();
        m_currentContextChangedCancellationSynchronizer = cancellationSynchronizerFactory();
        m_unitSchemeChangedCancellationSynchronizer = cancellationSynchronizerFactory();
        m_semaphore = semaphoreFactory();
    }

    #endregion

    #region IDispose Members

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes a second Dispose do nothing, and the false path does no work.
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;

            CoachingSession.Current.ValueChanged -= CoachingSession_Current_ValueChanged;
            CoachingSession.UnitSchemeTag.ValueChanged -= CoachingSession_UnitSchemeTag_ValueChanged;

            m_initCancellationSynchronizer.Dispose();
            m_currentContextChangedCancellationSynchronizer.Dispose();
            m_unitSchemeChangedCancellationSynchronizer.Dispose();
        }
    }

    #endregion

    #region ICoachingViewModel Members

    protected ICoachingSession CoachingSession => m_coachingSession.Value;

    protected bool IsInitialized => m_initializeCount > 0;

    protected ILogger Logger => m_logger.Value;

    protected Func<ICancellationSynchronizer> CancellationTokenSynchronizerFactory { get; }

    public bool IsBusy
    {
        get => m_isBusy;
        protected set => SetProperty(ref m_isBusy, value);
    }

    public async ValueTask InitializeAsync(
        CancellationToken cancellationToken = default)
    {
        // Cancel and create new token source
        var cancellationTokenSource = await m_initCancellationSynchronizer
            .CancelAndCreateAsync()
            .ConfigureAwait(false);

        try
        {
            // Only initialize the first time around
            if (Interlocked.Increment(ref m_initializeCount) == 1)
            {
                // The registration is disposed when the block ends, so the caller's token stops
                // affecting the internal source after initialization.
                using (cancellationToken.Register(cancellationTokenSource.Cancel))
                /* when the provided cancellation-token is canceled, then also cancel locking for availability */
                {
                    using (await m_semaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false))
                    {
                        // Handlers are attached while the semaphore is held, so any change event
                        // raised during OnInitializeAsync waits for the semaphore and runs after
                        // it.
                        CoachingSession.Current.ValueChanged += CoachingSession_Current_ValueChanged;
                        CoachingSession.UnitSchemeTag.ValueChanged += CoachingSession_UnitSchemeTag_ValueChanged;

                        // The current values are passed in, so a derived class starts from the
                        // session's present state rather than waiting for a change event.
                        await OnInitializeAsync(CoachingSession.Current.Value, CoachingSession.UnitSchemeTag.Value, cancellationTokenSource.Token).ConfigureAwait(false);
                    }
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Undoes the increment so a later call can retry initialization from a count of zero,
            // and then detaches any handlers attached before the cancellation.
            if (Interlocked.Decrement(ref m_initializeCount) == 0)
            {
                CoachingSession.Current.ValueChanged -= CoachingSession_Current_ValueChanged;
                CoachingSession.UnitSchemeTag.ValueChanged -= CoachingSession_UnitSchemeTag_ValueChanged;
            }

            // In case this was a cancellation from the view model's initialize-request, we simply ignore this, otherwise we rethrow.
            if (cancellationToken.IsCancellationRequested)
            {
                throw;
            }
        }
    }

    public async ValueTask UninitializeAsync(
        CancellationToken cancellationToken = default)
    {
        // Cancel all operations
        m_initCancellationSynchronizer.CancellationTokenSource?.Cancel();
        m_currentContextChangedCancellationSynchronizer.CancellationTokenSource?.Cancel();
        m_unitSchemeChangedCancellationSynchronizer.CancellationTokenSource?.Cancel();

        // Only the call that brings the count to zero detaches the handlers and runs
        // OnUninitializeAsync.
        if (Interlocked.Decrement(ref m_initializeCount) == 0)
        {
            try
            {
                using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
                {
                    CoachingSession.Current.ValueChanged -= CoachingSession_Current_ValueChanged;
                    CoachingSession.UnitSchemeTag.ValueChanged -= CoachingSession_UnitSchemeTag_ValueChanged;

                    await OnUninitializeAsync(cancellationToken).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                // Restores the count so the view model still counts as initialized and a later
                // UninitializeAsync can try again.
                Interlocked.Increment(ref m_initializeCount);

                throw;
            }
        }
    }

    /// <summary>
    /// All four hooks do nothing by default and are called only while the semaphore is held.
    /// </summary>
    protected virtual ValueTask OnInitializeAsync(IOutingCoachingContext outingCoachingContext, UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken) => default;

    protected virtual ValueTask OnUninitializeAsync(CancellationToken cancellationToken) => default;

    protected virtual ValueTask OnContextChangedAsync(IOutingCoachingContext? oldContext, IOutingCoachingContext? newContext, CancellationToken cancellationToken) => default;

    protected virtual ValueTask OnUnitSchemeChangedAsync(UnitSchemeTag oldUnitSchemeTag, UnitSchemeTag newUnitSchemeTag, CancellationToken cancellationToken) => default;

    #endregion

    #region Event handling

    /// <summary>
    /// Cancelling the previous token abandons an earlier context change that is still waiting or
    /// running. Cancellation is swallowed, so only the latest change is sure to reach
    /// OnContextChangedAsync.
    /// </summary>
    private async void CoachingSession_Current_ValueChanged(object? sender, ValueChangedEventArgs<IOutingCoachingContext?> e)
    {
        // Cancel and create new token source
        var cancellationTokenSource = await m_currentContextChangedCancellationSynchronizer
            .CancelAndCreateAsync()
            .ConfigureAwait(false);

        try
        {
            using (await m_semaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false))
            {
                await OnContextChangedAsync(e.OldValue, e.NewValue, cancellationTokenSource.Token).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// Works like the context handler: a newer unit-scheme change cancels the earlier one, and
    /// cancellation ends the handler without an error.
    /// </summary>
    private async void CoachingSession_UnitSchemeTag_ValueChanged(object? sender, ValueChangedEventArgs<UnitSchemeTag> e)
    {
        // Cancel and create new token source
        var cancellationTokenSource = await m_unitSchemeChangedCancellationSynchronizer
            .CancelAndCreateAsync()
            .ConfigureAwait(false);

        try
        {
            using (await m_semaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false))
            {
                await OnUnitSchemeChangedAsync(e.OldValue, e.NewValue, cancellationTokenSource.Token).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    #endregion
}
