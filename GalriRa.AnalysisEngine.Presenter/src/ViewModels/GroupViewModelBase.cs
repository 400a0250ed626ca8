using GalriRa.AnalysisEngine.Presenter.Contexts;
using Qualefen.Attributes;
using Qualefen.Logging;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    /// <summary>
    /// Base class for view models that manage a group of view models.
    /// </summary>
    /// <typeparam name="TInputData">The type of the input data</typeparam>
    /// <typeparam name="TViewModel">The type of view model</typeparam>
    public abstract class GroupViewModelBase<TInputData, TViewModel> : InitializableAnalysisBaseViewModel, IGroupViewModel<TViewModel> where TViewModel : class, IAnalysisBaseViewModel
    {
        /// <summary>
        /// Backing field for HasOuting; it is only written by Update, so it follows the primary
        /// context passed to initialization and primary changes.
        /// </summary>
        private bool m_hasOuting;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupViewModelBase{TInputData, TViewModel}"/> class.
        /// </summary>
        /// <param name="analysisSession">The analysis session for which the view model should be created.</param>
        /// <param name="dispatcher">The dispatcher that should be used by the view model.</param>
        /// <param name="logger">The logger that should be used by the view model.</param>
        /// <param name="semaphoreFactory">The factory that should be used to create semaphore instances.</param>
        /// <param name="cancellationSynchronizerFactory">The factory that should be used to create cancellation synchronizer instances.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="analysisSession "/> is null.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="dispatcher "/> is null.</exception>
        protected GroupViewModelBase(
                [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession,
                [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
                [ValidatedNotNull] Lazy<ILogger> logger,
                [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
                [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
            : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory) { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the view models that belong to the group.
        /// </summary>
        public IEnumerable<TViewModel> Members { get; protected set; }

        /// <summary>
        /// Gets whether the group is in possession of any outing data.
        /// </summary>
        public bool HasOuting
        {
            get => m_hasOuting;
            private set => SetProperty(ref m_hasOuting, value); 
        }

        #endregion

        #region InitializableAnalysisBaseViewModel Overrides

        /// <inheritdoc />
        protected override async ValueTask OnInitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext datum, GalriRa.Tags.Schema.UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
        {
            // The base call runs first so base-class state is settled before HasOuting changes and
            // raises its notification.
            await base.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken).ConfigureAwait(false);
            Update(primary);
        }

        /// <inheritdoc />
        protected override async ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext oldPrimary, IOutingDataSpanContext newPrimary, CancellationToken cancellationToken)
        {
            await base.OnPrimaryChangedAsync(oldPrimary, newPrimary, cancellationToken).ConfigureAwait(false);
            // Runs after the base hook for the same reason as in initialization; a new primary
            // with no outing sets HasOuting to false.
            Update(newPrimary);
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null primary and a primary without an outing both give false, so callers never have to
        /// check for null themselves.
        /// </summary>
        private void Update(IOutingDataSpanContext primary)
        {
            // The null-conditional means a missing primary context counts as having no outing
            // instead of throwing.
            var hasOuting = primary?.Outing is not null;
            HasOuting = hasOuting;
        }

        #endregion
    }
}
