/*
 * Comparison group view model over single-statistic display properties that passes all of its
 * constructor arguments to ComparisonGroupViewModelBase and adds no behaviour of its own; the
 * factory's Invoke is handed to the base as the delegate for creating comparison view models.
 */
using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Presenter.Statistics;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    public class SubRangeStatisticComparisonGroupViewModel : ComparisonGroupViewModelBase<ISingleStatisticDisplayProperties, ISubRangeStatisticComparisonViewModel>,
                                                             ISubRangeStatisticComparisonGroupViewModel
    {
        /// <summary>
        /// The factory is checked with ThrowIfNull before its Invoke is bound, so a null factory
        /// fails here and names the parameter; the other arguments are passed to the base
        /// unchanged.
        /// </summary>
        public SubRangeStatisticComparisonGroupViewModel(
            [ValidatedNotNull] IEnumerable<ISingleStatisticDisplayProperties> inputs,
            [ValidatedNotNull] SubRangeStatisticComparisonViewModelFactory comparisonViewModelFactory,
            [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
            [ValidatedNotNull] Lazy<ILogger> logger,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
            : base(
                  inputs,
                  comparisonViewModelFactory.ThrowIfNull(nameof(comparisonViewModelFactory)).Invoke,
                  analysisSession,
                  dispatcher,
                  logger,
                  semaphoreFactory,
                  cancellationSynchronizerFactory)
        { }
    }
}
