/*
 * Builds groups of channel view models from tag strings. ChannelGroupViewModel calls the factory
 * once per tag, passes each result to AddChild and collects them in tag order into Members; the
 * comparison group only forwards its arguments to ComparisonGroupViewModelBase, which runs the
 * same loop with a Func factory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using Qualefen.ViewModels;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels {
    /// <summary>
    /// Returns the view model for one tag; the result is nullable and is added to the children and
    /// Members as returned.
    /// </summary>
    public delegate IChannelViewModel? ChannelViewModelFactory(string tag);

    public class ChannelGroupViewModel : GroupViewModelBase<string, IChannelViewModel>, IChannelGroupViewModel {
        public ChannelGroupViewModel(IEnumerable<string> tags, ChannelViewModelFactory channelViewModelFactory, [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory) : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory) {
            tags.ThrowIfNull(nameof(tags));
            channelViewModelFactory.ThrowIfNull(nameof(channelViewModelFactory));

            var members = new List<IChannelViewModel>();

            // The tags are enumerated once; a repeated tag yields its own factory call and its own
            // member.
            foreach (var tag in tags) {
                var viewModel = channelViewModelFactory(tag);

                AddChild(viewModel);

                members.Add(viewModel);
            }

            // Members is assigned once, after every tag has been processed.
            Members = members;
        }
    }

    /// <summary>
    /// Has no logic of its own: the tags and factory go straight to the comparison base.
    /// </summary>
    public class ChannelValueComparisonGroupViewModel<TViewModel> : ComparisonGroupViewModelBase<string, TViewModel>, IChannelValueComparisonGroupViewModel<TViewModel> where TViewModel : class, IChannelValueComparisonViewModel {
        public ChannelValueComparisonGroupViewModel([ValidatedNotNull] IEnumerable<string> tags, [ValidatedNotNull] Func<string, TViewModel> channelValueComparisonViewModelFactory, [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory) : base(tags, channelValueComparisonViewModelFactory, analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory) { }
    }
}
