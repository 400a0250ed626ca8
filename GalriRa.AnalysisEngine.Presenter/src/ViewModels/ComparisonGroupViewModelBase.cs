/*
 * Fills a comparison group from its inputs: the factory is called once per input in enumeration
 * order, each result goes to AddChild and into a list, and the list becomes Members after the
 * loop.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Qualefen.ViewModels;
using Qualefen.Threading;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using Qualefen;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels {
    public abstract class ComparisonGroupViewModelBase<TData, TViewModel> : GroupViewModelBase<TData, TViewModel>, IComparisonGroupViewModel<TViewModel> where TViewModel : class, IComparisonViewModel, IAnalysisBaseViewModel {

#pragma warning disable CS0618
        /// <summary>
        /// Construction runs with warning CS0618, which flags use of an obsolete member, suppressed
        /// until after the loop.
        /// </summary>
        protected ComparisonGroupViewModelBase([ValidatedNotNull] IEnumerable<TData> inputs, [ValidatedNotNull] Func<TData, TViewModel?> valueComparisonViewModelFactory, [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory) : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory) {
            inputs.ThrowIfNull(nameof(inputs));
            valueComparisonViewModelFactory.ThrowIfNull(nameof(valueComparisonViewModelFactory));

            var members = new List<TViewModel>();

            foreach (var input in inputs) {
                // The factory may return null; the result is added as returned.
                var viewModel = valueComparisonViewModelFactory(input);

                AddChild(viewModel);

                members.Add(viewModel);
            }
#pragma warning restore CS0618

            Members = members;
        }
    }
}
