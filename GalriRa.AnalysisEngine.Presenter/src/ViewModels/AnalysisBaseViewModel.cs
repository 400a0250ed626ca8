/*
 * Base for analysis view models that track the session's primary span, datum span and unit scheme
 * tag. InitializeAsync subscribes to the three ValueChanged events and runs OnInitializeAsync with
 * the current values; each event then runs its own hook, and UninitializeAsync unsubscribes and
 * runs OnUninitializeAsync. Initialization, teardown and every event hook run while holding one
 * shared semaphore, so subclass hooks never overlap. Each operation kind has its own cancellation
 * synchronizer, whose token source gates both the semaphore wait and the hook. Init and teardown
 * turn on a 0/1 counter changed through Interlocked, so a second InitializeAsync while initialized
 * does nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Presentation;
using Qualefen.Threading;
using Qualefen.ViewModels;
using Interlocked = System.Threading.Interlocked;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels {
    public abstract class AnalysisBaseViewModel : NotificationObject, IAnalysisBaseViewModel {
        /// <summary>
        /// These are resolved only on first use of AnalysisSession, Dispatcher or Logger; Dispose
        /// checks IsValueCreated so that it never creates the session just to unsubscribe.
        /// </summary>
        private readonly Lazy<IAnalysisSession> m_analysisSession;
        private readonly Lazy<IDispatcher> m_dispatcher;
        private readonly Lazy<ILogger> m_logger;
        /// <summary>
        /// Serializes InitializeAsync, UninitializeAsync and all three event handlers; each one
        /// enters it with using, so the guard is released when its scope ends.
        /// </summary>
        private readonly ISemaphoreSlim m_semaphore;

        /// <summary>
        /// There is one synchronizer per operation kind, so cancellation requested for one kind
        /// reaches only its own token sources.
        /// </summary>
        private readonly ICancellationSynchronizer m_initCancellationSynchronizer;
        private readonly ICancellationSynchronizer m_datumChangedCancellationSynchronizer;
        private readonly ICancellationSynchronizer m_primaryChangedCancellationSynchronizer;
        private readonly ICancellationSynchronizer m_unitSchemeChangedCancellationSynchronizer;
        private bool m_isDisposed;
        /// <summary>
        /// Holds the last primary and datum contexts seen, written only while the semaphore is
        /// held; they are handed to OnUninitializeAsync and OnDispose.
        /// </summary>
        private IOutingDataSpanContext? m_primary;
        private IOutingDataSpanContext? m_datum;
        /// <summary>
        /// The value is 0 when uninitialized and 1 when initialized; it only changes through
        /// Interlocked, and IsInitialized treats anything above 0 as initialized.
        /// </summary>
        private volatile int m_initializeCount;

        protected AnalysisBaseViewModel([ValidatedNotNull] Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory) : base(dispatcher) {
            // The semaphore factory is invoked once, at the end of the constructor, and is not
            // kept.
            semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory));

            m_analysisSession = analysisSession.ThrowIfNull(nameof(analysisSession));
            m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));
            m_logger = logger.ThrowIfNull(nameof(logger));
            CancellationTokenSynchronizerFactory = cancellationSynchronizerFactory.ThrowIfNull(nameof(cancellationSynchronizerFactory));

            m_initCancellationSynchronizer = cancellationSynchronizerFactory();
            m_datumChangedCancellationSynchronizer = cancellationSynchronizerFactory();
            m_primaryChangedCancellationSynchronizer = cancellationSynchronizerFactory();
            m_unitSchemeChangedCancellationSynchronizer = cancellationSynchronizerFactory();
            m_semaphore = semaphoreFactory();
        }

        public void Dispose() {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing && !m_isDisposed) {
                m_isDisposed = true;

                // Reading AnalysisSession would force the Lazy to create the session, so
                // unsubscribing is skipped if it was never created; removing a handler that was
                // never added has no effect on an event.
                if (m_analysisSession.IsValueCreated) {
                    AnalysisSession.DatumSpan.ValueChanged -= AnalysisSession_DatumSpanValueChanged;
                    AnalysisSession.PrimarySpan.ValueChanged -= AnalysisSession_PrimarySpanValueChanged;
                    AnalysisSession.UnitSchemeTag.ValueChanged -= AnalysisSession_UnitSchemeTag_ValueChanged;
                }

                m_initCancellationSynchronizer.Dispose();
                m_datumChangedCancellationSynchronizer.Dispose();
                m_primaryChangedCancellationSynchronizer.Dispose();
                m_unitSchemeChangedCancellationSynchronizer.Dispose();

                // Subclasses receive the last stored primary and datum, either of which may be
                // null.
                OnDispose(m_primary, m_datum);
            }
        }

        protected virtual void OnDispose(IOutingDataSpanContext? primary, IOutingDataSpanContext? datum) { }

        /// <summary>Gets the analysis session.</summary>
        protected IAnalysisSession AnalysisSession => m_analysisSession.Value;

        /// <summary>Gets a flag that indicates whether this instance is initialized or not.</summary>
        protected bool IsInitialized => m_initializeCount > 0;

        /// <summary>Gets the dispatcher.</summary>
        protected IDispatcher Dispatcher => m_dispatcher.Value;

        /// <summary>Gets the logger.</summary>
        protected ILogger Logger => m_logger.Value;

        /// <summary>Gets a factory for creating cancellation token synchronizers.</summary>
        protected Func<ICancellationSynchronizer> CancellationTokenSynchronizerFactory { get; }

        /// <inheritdoc />
        public async ValueTask InitializeAsync(CancellationToken cancellationToken) {
            // The returned source's token governs this run; the registration below links the
            // caller's token to it and is removed when the method returns.
            var cancellationTokenSource = await m_initCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);
            using var cancellationTokenRegistration = cancellationToken.Register(() => cancellationTokenSource.Cancel());

            try {
                // Only the caller that moves the count from 0 to 1 runs the body; a call while
                // already initialized returns without waiting and without calling
                // OnInitializeAsync.
                if (0 == Interlocked.CompareExchange(ref m_initializeCount, 1, 0)) {
                    using var semaphoreGuard = await m_semaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false);

                    // The handlers are subscribed while this method holds the semaphore, so a
                    // change raised now waits in its handler until OnInitializeAsync has finished.
                    AnalysisSession.DatumSpan.ValueChanged += AnalysisSession_DatumSpanValueChanged;
                    AnalysisSession.PrimarySpan.ValueChanged += AnalysisSession_PrimarySpanValueChanged;
                    AnalysisSession.UnitSchemeTag.ValueChanged += AnalysisSession_UnitSchemeTag_ValueChanged;

                    var primary = AnalysisSession.PrimarySpan.Value;
                    var datum = AnalysisSession.DatumSpan.Value;
                    await OnInitializeAsync(primary, datum, AnalysisSession.UnitSchemeTag.Value, cancellationTokenSource.Token).ConfigureAwait(false);

                    // These are stored after the hook; handlers cannot overwrite them earlier
                    // because they wait for the semaphore held here.
                    m_datum = datum;
                    m_primary = primary;
                }
            } catch (OperationCanceledException) {
                // Undo the subscriptions and reset the count so a later InitializeAsync can run
                // again; if cancellation hit during the semaphore wait, these removals are no-ops.
                AnalysisSession.DatumSpan.ValueChanged -= AnalysisSession_DatumSpanValueChanged;
                AnalysisSession.PrimarySpan.ValueChanged -= AnalysisSession_PrimarySpanValueChanged;
                AnalysisSession.UnitSchemeTag.ValueChanged -= AnalysisSession_UnitSchemeTag_ValueChanged;
                Interlocked.Exchange(ref m_initializeCount, 0);
                throw;
            }
        }

        /// <inheritdoc />
        public async ValueTask UninitializeAsync(CancellationToken cancellationToken) {
            // Cancellation is requested on all four synchronizers before the semaphore is entered,
            // so pending init and change work that observes their tokens can give it up.
            await m_initCancellationSynchronizer.CancelAsync().ConfigureAwait(false);
            await m_datumChangedCancellationSynchronizer.CancelAsync().ConfigureAwait(false);
            await m_primaryChangedCancellationSynchronizer.CancelAsync().ConfigureAwait(false);
            await m_unitSchemeChangedCancellationSynchronizer.CancelAsync().ConfigureAwait(false);

            // Teardown runs only when the count drops from 1 to 0. Calling this without a prior
            // init leaves the count at 0, and then no teardown runs.
            if (Interlocked.CompareExchange(ref m_initializeCount, 0, 1) == 1) {
                try {
                    // Teardown waits with the caller's token directly, not with a synchronizer
                    // token.
                    using var semaphoreGuard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);
                    
                    AnalysisSession.DatumSpan.ValueChanged -= AnalysisSession_DatumSpanValueChanged;
                    AnalysisSession.PrimarySpan.ValueChanged -= AnalysisSession_PrimarySpanValueChanged;
                    AnalysisSession.UnitSchemeTag.ValueChanged -= AnalysisSession_UnitSchemeTag_ValueChanged;

                    await OnUninitializeAsync(m_primary, m_datum, cancellationToken).ConfigureAwait(false);
                } catch (OperationCanceledException) {
                    // A cancelled teardown puts the count back to 1, so IsInitialized reads true
                    // and a later UninitializeAsync can run teardown again.
                    Interlocked.Increment(ref m_initializeCount);
                    throw;
                }
            }
        }
        /// <summary>
        /// Runs once per 0-to-1 transition under the semaphore, using the session's primary, datum
        /// and unit scheme read just before; either span may be null. Cancellation here
        /// unsubscribes the handlers and resets the count.
        /// </summary>
        protected virtual ValueTask OnInitializeAsync(IOutingDataSpanContext? primary, IOutingDataSpanContext? datum, UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
            => default;

        /// <summary>
        /// Runs only on the 1-to-0 transition, under the semaphore, with the last stored primary
        /// and datum.
        /// </summary>
        protected virtual ValueTask OnUninitializeAsync(IOutingDataSpanContext? primary, IOutingDataSpanContext? datum, CancellationToken cancellationToken)
            => default;

        /// <summary>
        /// Change hooks run under the semaphore after the matching field is updated; the unit
        /// scheme has no field, so its old value comes only from the event.
        /// </summary>
        protected virtual ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext? oldPrimary, IOutingDataSpanContext? newPrimary, CancellationToken cancellationToken)
            => default;

        protected virtual ValueTask OnDatumChangedAsync(IOutingDataSpanContext? oldDatum, IOutingDataSpanContext? newDatum, CancellationToken cancellationToken)
            => default;

        protected virtual ValueTask OnUnitSchemeChangedAsync(UnitSchemeTag oldUnitSchemeTag, UnitSchemeTag newUnitSchemeTag, CancellationToken cancellationToken)
            => default;

        /// <summary>
        /// This is an async void event handler, and only OperationCanceledException is caught here,
        /// so a cancelled wait or hook simply ends the run.
        /// </summary>
        private async void AnalysisSession_DatumSpanValueChanged(object? sender, ValueChangedEventArgs<IOutingDataSpanContext> e) {
            var cancellationTokenSource = await m_datumChangedCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);

            try {
                using var semaphoreGuard = await m_semaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false);

                // The datum is stored before the hook, so OnUninitializeAsync and OnDispose see
                // the new value even if the hook is cancelled.
                m_datum = e.NewValue;
                await OnDatumChangedAsync(e.OldValue, e.NewValue, cancellationTokenSource.Token).ConfigureAwait(false);
            } catch (OperationCanceledException) { }
        }

        private async void AnalysisSession_PrimarySpanValueChanged(object? sender, ValueChangedEventArgs<IOutingDataSpanContext> e) {
            var cancellationTokenSource = await m_primaryChangedCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);

            try {
                using var semaphoreGuard = await m_semaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false);

                m_primary = e.NewValue;
                await OnPrimaryChangedAsync(e.OldValue, e.NewValue, cancellationTokenSource.Token).ConfigureAwait(false);
            } catch (OperationCanceledException) { }
        }

        private async void AnalysisSession_UnitSchemeTag_ValueChanged(object? sender, ValueChangedEventArgs<UnitSchemeTag> e) {
            var cancellationTokenSource = await m_unitSchemeChangedCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);

            try {
                using var semaphoreGuard = await m_semaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false);

                await OnUnitSchemeChangedAsync(e.OldValue, e.NewValue, cancellationTokenSource.Token).ConfigureAwait(false);
            } catch (OperationCanceledException) { }
        }
    }
}
