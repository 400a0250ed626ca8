using GalriRa.AnalysisEngine.Presenter.Contexts;
using Qualefen.Attributes;
using Qualefen.Logging;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    /// <summary>
    /// A base class for view models that are initializable.
    /// </summary>
    public abstract class InitializableAnalysisBaseViewModel : Qualefen.ViewModels.InitializableViewModel, IInitializableAnalysisBaseViewModel
    {
        /// <summary>
        /// Guards against running the dispose logic twice when Dispose is called more than once.
        /// </summary>
        private bool m_isDisposed;
        /// <summary>
        /// Lazy so the inner view model, which is built with a reference to this instance, is only
        /// created after the derived constructor has finished and overrides can be called safely.
        /// </summary>
        private readonly Lazy<InternalAnalysisBaseViewModel> m_internalAnalysisBaseViewModel;
        /// <summary>
        /// Children are initialized and uninitialized together with this view model; order of
        /// insertion is kept but not relied on, since all of them run at once.
        /// </summary>
        private readonly List<Qualefen.ViewModels.IInitializableViewModel> m_children = new();

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InitializableAnalysisBaseViewModel"/> class.
        /// </summary>
        /// <param name="analysisSession">The analysis session for which the view model should be created.</param>
        /// <param name="dispatcher">The dispatcher that should be used by the view model.</param>
        /// <param name="logger">The logger that should be used by the view model.</param>
        /// <param name="semaphoreFactory">The factory that should be used to create semaphore instances.</param>
        /// <param name="cancellationSynchronizerFactory">The factory that should be used to create cancellation synchronizer instances.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="analysisSession "/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="dispatcher "/> is null.</exception>
        protected InitializableAnalysisBaseViewModel(
                [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession,
                [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
                [ValidatedNotNull] Lazy<ILogger> logger,
                [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
                [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
            : base(dispatcher)
        {
            // Deferred creation: nothing reads the session, logger or dispatcher until a property
            // or lifecycle method first touches Value.
            m_internalAnalysisBaseViewModel = new Lazy<InternalAnalysisBaseViewModel>(() =>
            {
                return new InternalAnalysisBaseViewModel(this, analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory);
            });
        }

        #endregion

        #region Dispose

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Only managed teardown is done, and only once; base.Dispose still runs on every call.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                // Dispose internal analysis view model
                if (m_internalAnalysisBaseViewModel.IsValueCreated)
                { m_internalAnalysisBaseViewModel.Value.Dispose(); }
            }

            // Runs on every call, including finalizer and repeated calls; the base class is
            // responsible for its own repeat guard.
            base.Dispose(disposing);
        }

        /// <summary>
        /// On 'Dispose'.
        /// </summary>
        /// <remarks>
        /// This method will be called when the view model is disposed.
        /// <para/>
        /// This view model will not try to dispose itself more than once.<br/>
        /// Implementers of this method don't need to bother about this.
        /// </remarks>
        /// <param name="primary"></param>
        /// <param name="datum"></param>
        protected virtual void OnDispose(IOutingDataSpanContext primary, IOutingDataSpanContext datum)
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the currently active analysis session for which the view model is created.
        /// </summary>
        protected IAnalysisSession AnalysisSession => m_internalAnalysisBaseViewModel.Value.AnalysisSession;

        /// <summary>
        /// Gets whether the view model has been initialized.
        /// </summary>
        protected bool IsInitialized => m_internalAnalysisBaseViewModel.Value.IsInitialized;

        /// <summary>
        /// Gets the logger that is used by the view model.
        /// </summary>
        protected ILogger Logger => m_internalAnalysisBaseViewModel.Value.Logger;

        /// <summary>
        /// Gets the factory that should be used to create <see cref="ICancellationSynchronizer"/> instances.
        /// </summary>
        protected Func<ICancellationSynchronizer> CancellationTokenSynchronizerFactory => m_internalAnalysisBaseViewModel.Value.CancellationTokenSynchronizerFactory;

        /// <summary>
        /// Gets the children of this <see cref="IInitializableAnalysisBaseViewModel"/>
        /// </summary>
        protected IReadOnlyList<Qualefen.ViewModels.IInitializableViewModel> Children => m_children;

        #endregion

        #region Methods

        /// <summary>
        /// Adds and existing <see cref="Qualefen.ViewModels.IInitializableViewModel"/> to the children collection of this <see cref="IInitializableViewModel"/>
        /// </summary>
        /// <param name="viewModel">The <see cref="IInitializableViewModel"/> which should be added</param>
        public void AddChild(Qualefen.ViewModels.IInitializableViewModel viewModel)
        {
            // Null children are rejected here so the initialize and uninitialize fan-out never
            // meets a null entry.
            Qualefen.Extensions.ThrowHelper.ThrowIfNull(viewModel);

            // Duplicates are not filtered; a view model added twice is initialized twice.
            m_children.Add(viewModel);
        }

        /// <summary>
        /// Removes and existing <see cref="Qualefen.ViewModels.IInitializableViewModel"/> to the children collection of this <see cref="IInitializableViewModel"/>
        /// </summary>
        /// <param name="viewModel">The <see cref="IInitializableViewModel"/> which should be removed</param>
        public bool RemoveChild(Qualefen.ViewModels.IInitializableViewModel viewModel)
        {
            // Null is rejected the same way as in AddChild.
            Qualefen.Extensions.ThrowHelper.ThrowIfNull(viewModel);

            // Removes only the first occurrence and returns false when the view model was not a
            // child.
            return m_children.Remove(viewModel);
        }

        #endregion

        #region InitializableViewModel Overrides

        /// <inheritdoc />
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The inner view model goes last in the sequence, but Task.WhenAll runs everything
            // together, so no order between children and the inner model is guaranteed. The first
            // fault is surfaced after all tasks end.
            var initializeTasks = m_children.Append(m_internalAnalysisBaseViewModel.Value)
                                            .Select(viewModel => viewModel.InitializeAsync(cancellationToken).AsTask());
            return Task.WhenAll(initializeTasks);
        }

        /// <inheritdoc />
        protected override Task OnUninitializeAsync(CancellationToken cancellationToken)
        {
            // Mirrors initialization: every child and the inner model are uninitialized together,
            // with no ordering between them.
            var initializeTasks = m_children.Append(m_internalAnalysisBaseViewModel.Value)
                                            .Select(viewModel => viewModel.UninitializeAsync(cancellationToken).AsTask());
            return Task.WhenAll(initializeTasks);
        }

        #endregion

        #region AnalysisBaseViewModel Overrides

        /// <summary>
        /// Method called when <see cref="AnalysisBaseViewModel.IsInitialized"/> changed from 'false' to 'true'.
        /// </summary>
        /// <param name="primary">The new value for the <see cref="IOutingDataSpanContext.Outing"/> property of the analysis session.</param>
        /// <param name="datum">The new value for the <see cref="IOutingDataSpanContext.Outing"/> property of the analysis session.</param>
        /// <param name="unitSchemeTag">The active unit scheme tag.</param>
        /// <param name="cancellationToken">The cancellation token that may be used by the async method.</param>
        protected virtual ValueTask OnInitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, Tags.Schema.UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken) => new ValueTask();

        /// <summary>
        /// Method called when <see cref="AnalysisBaseViewModel.IsInitialized"/> changed from 'true' to 'false'.
        /// </summary>
        /// <param name="primary">The old value for the <see cref="IOutingDataSpanContext.Outing"/> property of the analysis session.</param>
        /// <param name="datum">The old value for the <see cref="IOutingDataSpanContext.Outing"/> property of the analysis session.</param>
        /// <param name="cancellationToken">The cancellation token that may be used by the async method.</param>
        protected virtual ValueTask OnUninitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, CancellationToken cancellationToken) => new ValueTask();

        /// <summary>
        /// Method called when the <see cref="IOutingDataSpanContext.Primary"/> property changed while the view model is in an initialized state.
        /// </summary>
        /// <param name="newPrimary">The new value for the <see cref="IOutingDataSpanContext.Primary"/> property.</param>
        /// <param name="oldPrimary">The old value for the <see cref="IOutingDataSpanContext.Primary"/> property.</param>
        /// <param name="cancellationToken">The cancellation token that may be used by the async method.</param>
        protected virtual ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext oldPrimary, IOutingDataSpanContext newPrimary, CancellationToken cancellationToken) => new ValueTask();

        /// <summary>
        /// Method called when the <see cref="IOutingDataSpanContext.Datum"/> property changed while the view model is in an initialized state.
        /// </summary>
        /// <param name="newDatum">The new value for the <see cref="IOutingDataSpanContext.Datum"/> property.</param>
        /// <param name="oldDatum">The old value for the <see cref="IOutingDataSpanContext.Datum"/> property.</param>
        /// <param name="cancellationToken">The cancellation token that may be used by the async method.</param>
        protected virtual ValueTask OnDatumChangedAsync(IOutingDataSpanContext oldDatum, IOutingDataSpanContext newDatum, CancellationToken cancellationToken) => new ValueTask();

        /// <summary>
        /// Method called when the <see cref="AnalysisSession.UnitSchemeTag"/> property changed while the view model is in an initialized state.
        /// </summary>
        /// <param name="newUnitSchemeTag">The new value for the <see cref="AnalysisSession.UnitSchemeTag"/> property.</param>
        /// <param name="oldUnitSchemeTag">The old value for the <see cref="AnalysisSession.UnitSchemeTag"/> property.</param>
        /// <param name="cancellationToken">The cancellation token that may be used by the async method.</param>
        protected virtual ValueTask OnUnitSchemeChangedAsync(Tags.Schema.UnitSchemeTag oldUnitSchemeTag, Tags.Schema.UnitSchemeTag newUnitSchemeTag, CancellationToken cancellationToken) => new ValueTask();

        #endregion

        #region Internal Class

        /// <summary>
        /// An internal <see cref="AnalysisBaseViewModel"/>.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private sealed class InternalAnalysisBaseViewModel : AnalysisBaseViewModel
        {
            /// <summary>
            /// Back reference used to forward every lifecycle hook to the outer view model's
            /// virtual methods.
            /// </summary>
            private readonly InitializableAnalysisBaseViewModel m_parent;

            public InternalAnalysisBaseViewModel(
                InitializableAnalysisBaseViewModel parent,
            [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
            [ValidatedNotNull] Lazy<ILogger> logger,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
                : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory)
            {
                // The parent is stored without a null check; the only caller passes this.
                m_parent = parent;
            }

            /// <inheritdoc />
            protected override void OnDispose(IOutingDataSpanContext primary, IOutingDataSpanContext datum)
            {
                // Forwards disposal so the outer class's OnDispose override receives the current
                // contexts.
                m_parent.OnDispose(primary, datum);
            }

            /// <summary>
            /// Re-exposes protected base members publicly so the outer class can read them through
            /// the wrapper.
            /// </summary>
            public new bool IsInitialized => base.IsInitialized;

            public new IAnalysisSession AnalysisSession => base.AnalysisSession;

            public new IDispatcher Dispatcher => base.Dispatcher;

            public new ILogger Logger => base.Logger;

            public new Func<ICancellationSynchronizer> CancellationTokenSynchronizerFactory => base.CancellationTokenSynchronizerFactory;

            /// <inheritdoc />
            protected override ValueTask OnInitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, Tags.Schema.UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
                => m_parent.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken);

            /// <inheritdoc />
            protected override ValueTask OnUninitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, CancellationToken cancellationToken)
                => m_parent.OnUninitializeAsync(primary, datum, cancellationToken);

            /// <inheritdoc />
            protected override ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext oldPrimary, IOutingDataSpanContext newPrimary, CancellationToken cancellationToken)
                => m_parent.OnPrimaryChangedAsync(oldPrimary, newPrimary, cancellationToken);

            /// <inheritdoc />
            protected override ValueTask OnDatumChangedAsync(IOutingDataSpanContext oldDatum, IOutingDataSpanContext newDatum, CancellationToken cancellationToken)
                => m_parent.OnDatumChangedAsync(oldDatum, newDatum, cancellationToken);

            /// <inheritdoc />
            protected override ValueTask OnUnitSchemeChangedAsync(GalriRa.Tags.Schema.UnitSchemeTag oldUnitSchemeTag, GalriRa.Tags.Schema.UnitSchemeTag newUnitSchemeTag, CancellationToken cancellationToken)
                => m_parent.OnUnitSchemeChangedAsync(oldUnitSchemeTag, newUnitSchemeTag, cancellationToken);
        }

        #endregion
    }
}
