/*
 * Supplies the requesters that ValueComparisonViewModelBase uses for one channel tag.
 * CreateValueRequester loads the channel from the primary span, while
 * CreateComparisonValueRequester loads a comparison of the primary and reference spans through the
 * session's comparison repository. Both return null when TryGetUnitTag yields no unit, when
 * loading yields nothing, or when the result is invalid or has no channel data.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.Data;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels {
    /// <summary>
    /// Joins the channel and comparison contracts and adds no members of its own.
    /// </summary>
    public interface IChannelValueComparisonViewModel : IChannelViewModel, IComparisonViewModel { }

    public class ChannelValueComparisonViewModel : ValueComparisonViewModelBase, IChannelValueComparisonViewModel {
        [Obsolete("ViewModels should only be created through Autofac")]
        public ChannelValueComparisonViewModel(string tag, [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory, [ValidatedNotNull] Lazy<ITaskRunner> taskRunner, [ValidatedNotNull] IChannelStore channelStore) : base(tag, analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory, taskRunner, channelStore) { }

        protected override async Task<IOutingValueRequester<IComparisonMeasurement>?> CreateComparisonValueRequester(IOutingDataSpanContext primaryOutingDataSpanContext, IOutingDataSpanContext referenceOutingDataSpanContext, CancellationToken cancellationToken) {
            primaryOutingDataSpanContext.ThrowIfNull(nameof(primaryOutingDataSpanContext));
            referenceOutingDataSpanContext.ThrowIfNull(nameof(referenceOutingDataSpanContext));

            // Stays null unless a unit tag exists and the loaded comparison is usable.
            IChannelComparisonValueRequester? requester = null;
            var unitTag = TryGetUnitTag();

            if (unitTag is { } definedUnitTag) {
                // Both spans are passed by their OutingDataSpan, together with this view model's
                // Tag and the resolved unit tag.
                var channelComparison = await AnalysisSession.ChannelComparisonContextRepository.TryLoadChannelComparisonAsync(primaryOutingDataSpanContext.OutingDataSpan, referenceOutingDataSpanContext.OutingDataSpan, Tag, definedUnitTag, cancellationToken).ConfigureAwait(false);

                // The property pattern also rejects a null result, so a missing comparison and an
                // invalid one are handled alike.
                if (channelComparison is { IsValid: true, HasChannelData: true }) {
                    requester = channelComparison.Requester;
                }
            }

            return requester;
        }

        protected override async Task<IOutingValueRequester<IMeasurement>?> CreateValueRequester(IOutingDataSpanContext primaryOutingDataSpanContext, CancellationToken cancellationToken) {
            primaryOutingDataSpanContext.ThrowIfNull(nameof(primaryOutingDataSpanContext));

            IChannelValueRequester? requester = null;
            var unitTag = TryGetUnitTag();

            if (unitTag is { } definedUnitTag) {
                // The channel is loaded from the primary span context itself rather than through a
                // session repository.
                var channel = await primaryOutingDataSpanContext.TryLoadChannelAsync(Tag, definedUnitTag, cancellationToken).ConfigureAwait(false);

                if (channel is { IsValid: true, HasChannelData: true }) {
                    requester = channel.Requester;
                }
            }

            return requester;
        }
    }
}
