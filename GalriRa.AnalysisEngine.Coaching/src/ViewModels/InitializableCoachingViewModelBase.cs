/*
 * Lets a view model built on InitializableViewModel take part in the coaching lifecycle by holding
 * a private CoachingViewModelBase instead of deriving from it. That inner view model is created
 * lazily, on the first read of an accessor or during initialization. Its coaching hooks
 * (initialize, uninitialize, context change and unit scheme change) call back into the virtual
 * methods of the outer class. Initializing or uninitializing the outer view model runs the same
 * operation on every registered child and on the inner view model concurrently. Disposal disposes
 * the inner view model only if it was ever created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.Sessions;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using Qualefen.ViewModels;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels
{
    public abstract class InitializableCoachingViewModelBase : InitializableViewModel, IInitializableCoachingViewModelBase
    {
        /// <summary>
        /// Makes repeated Dispose(true) calls dispose the inner view model at most once.
        /// </summary>
        private bool m_isDisposed;

        /// <summary>
        /// ExecutionAndPublication means concurrent first reads still build exactly one inner view
        /// model.
        /// </summary>
        private readonly Lazy<InternalCoachingViewModel> m_internalCoachingViewModel;
        /// <summary>
        /// Filled by AddChild. A child added after OnInitializeAsync has run is not initialized by
        /// that run.
        /// </summary>
        private readonly List<ICoachingViewModelBase> m_children = new List<ICoachingViewModelBase>();

        protected InitializableCoachingViewModelBase(
            [ValidatedNotNull] Lazy<ICoachingSession> coachingSession,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
            [ValidatedNotNull] Lazy<ILogger> logger,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
            : base(dispatcher)
        {
            // The factory captures this, which is how the inner view model reaches the protected
            // hooks below. None of them can run before Value is first read.
            m_internalCoachingViewModel = new Lazy<InternalCoachingViewModel>(
                () => new InternalCoachingViewModel(coachingSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory, this),
                LazyThreadSafetyMode.ExecutionAndPublication);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                // Checking IsValueCreated avoids building the inner view model only to dispose it
                // straight away.
                if (m_internalCoachingViewModel.IsValueCreated)
                {
                    m_internalCoachingViewModel.Value.Dispose();
                }
            }

            // Always reached, so base disposal happens even on repeated calls or when disposing is
            // false.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reading this property, Logger or CancellationTokenSynchronizerFactory creates the inner
        /// view model if it does not exist yet.
        /// </summary>
        protected ICoachingSession CoachingSession => m_internalCoachingViewModel.Value.CoachingSession;

        /// <summary>
        /// Returns false without forcing the inner view model to be created.
        /// </summary>
        protected bool IsInitialized => m_internalCoachingViewModel.IsValueCreated && m_internalCoachingViewModel.Value.IsInitialized;

        protected ILogger Logger => m_internalCoachingViewModel.Value.Logger;

        protected Func<ICancellationSynchronizer> CancellationTokenSynchronizerFactory => m_internalCoachingViewModel.Value.CancellationTokenSynchronizerFactory;

        public void AddChild(ICoachingViewModelBase child)
        {
            // A null child is rejected here, so the initialize and uninitialize fan-outs never see
            // null.
            ThrowHelper.ThrowIfNull(child, nameof(child));

            m_children.Add(child);
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The inner view model is appended after the children. Task.WhenAll waits for every
            // operation, so a fault in one does not stop the others, and the combined task faults
            // once all have finished.
            return Task.WhenAll(
                m_children.Append(m_internalCoachingViewModel.Value)
                          .Select(viewModel => viewModel.InitializeAsync(cancellationToken).AsTask()));
        }

        protected override Task OnUninitializeAsync(CancellationToken cancellationToken)
        {
            return Task.WhenAll(
                m_children.Append(m_internalCoachingViewModel.Value)
                          .Select(viewModel => viewModel.UninitializeAsync(cancellationToken).AsTask()));
        }

        /// <summary>
        /// The default hooks return a completed ValueTask. Derived classes override them to react
        /// when the inner view model reports an event.
        /// </summary>
        protected virtual ValueTask OnInitializeCoachingAsync(
            IOutingCoachingContext outingCoachingContext,
            UnitSchemeTag unitSchemeTag,
            CancellationToken cancellationToken)
        {
            return default;
        }

        protected virtual ValueTask OnUninitializeCoachingAsync(CancellationToken cancellationToken)
        {
            return default;
        }

        protected virtual ValueTask OnContextChangedAsync(
            IOutingCoachingContext? oldContext,
            IOutingCoachingContext? newContext,
            CancellationToken cancellationToken)
        {
            return default;
        }

        protected virtual ValueTask OnUnitSchemeChangedAsync(
            UnitSchemeTag? oldUnitSchemeTag,
            UnitSchemeTag? newUnitSchemeTag,
            CancellationToken cancellationToken)
        {
            return default;
        }

        /// <summary>
        /// A CoachingViewModelBase that forwards each protected coaching hook to its parent.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private sealed class InternalCoachingViewModel : CoachingViewModelBase
        {
            private readonly InitializableCoachingViewModelBase m_parent;

            public InternalCoachingViewModel(
                [ValidatedNotNull] Lazy<ICoachingSession> coachingSession,
                [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
                [ValidatedNotNull] Lazy<ILogger> logger,
                [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
                [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory,
                InitializableCoachingViewModelBase parent)
                : base(coachingSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory)
            {
                m_parent = parent;
            }

            /// <summary>
            /// The new modifier hides the protected base members with public ones, so the enclosing
            /// class can read them.
            /// </summary>
            public new ICoachingSession CoachingSession => base.CoachingSession;

            public new ILogger Logger => base.Logger;

            public new bool IsInitialized => base.IsInitialized;

            public new Func<ICancellationSynchronizer> CancellationTokenSynchronizerFactory => base.CancellationTokenSynchronizerFactory;

            protected override ValueTask OnInitializeAsync(
                IOutingCoachingContext outingCoachingContext,
                UnitSchemeTag unitSchemeTag,
                CancellationToken cancellationToken)
            {
                // Passes the context and unit scheme supplied by the base lifecycle straight to
                // the parent's overridable hook.
                return m_parent.OnInitializeCoachingAsync(outingCoachingContext, unitSchemeTag, cancellationToken);
            }

            protected override ValueTask OnUninitializeAsync(CancellationToken cancellationToken)
            {
                return m_parent.OnUninitializeCoachingAsync(cancellationToken);
            }

            protected override ValueTask OnContextChangedAsync(
                IOutingCoachingContext? oldContext,
                IOutingCoachingContext? newContext,
                CancellationToken cancellationToken)
            {
                return m_parent.OnContextChangedAsync(oldContext, newContext, cancellationToken);
            }

            protected override ValueTask OnUnitSchemeChangedAsync(
                UnitSchemeTag oldUnitSchemeTag,
                UnitSchemeTag newUnitSchemeTag,
                CancellationToken cancellationToken)
            {
                return m_parent.OnUnitSchemeChangedAsync(oldUnitSchemeTag, newUnitSchemeTag, cancellationToken);
            }
        }
    }
}
