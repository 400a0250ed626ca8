/*
 * Supplies a comparison view-model with the two requesters its base class asks for on every
 * rebuild: one for a single subrange statistic on the primary span, and one that compares that
 * statistic between the primary and reference spans. Both overrides first resolve a unit through
 * the base TryGetUnitTag and return null when there is none. A requester is handed back only from
 * a load that reports success, so the base class gets null rather than a partly valid requester.
 */
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.Data;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Presenter.Statistics;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    /// <summary>
    /// Represents the view-model for a statistic comparison within a subrange.
    /// </summary>
    public class SubRangeStatisticComparisonViewModel : ValueComparisonViewModelBase, ISubRangeStatisticComparisonViewModel
    {
        /// <summary>
        /// Set once from the display properties and passed unchanged to every statistic load, so
        /// both requesters describe the same statistic.
        /// </summary>
        private readonly GalriRa.AnalysisEngine.Providers.Statistics.IStatisticDescriptor m_statisticDescriptor;

        /// <summary>
        /// Creates a new <see cref="SubRangeStatisticComparisonViewModel"/>.
        /// </summary>
        /// <param name="displayProperties">The single statistic display properties.</param>
        /// <param name="analysisSession">The lazy analysis session.</param>
        /// <param name="dispatcher">The lazy dispatcher.</param>
        /// <param name="logger">The lazy logger.</param>
        /// <param name="semaphoreFactory">The factory for creating semaphores.</param>
        /// <param name="cancellationSynchronizerFactory">Theh factory for creating cancellation synchronizers.</param>
        /// <param name="taskRunner">The task runner.</param>
        /// <param name="channelStore">The channel store.</param>
        [Obsolete("ViewModels should only be created through Autofac")]
        public SubRangeStatisticComparisonViewModel(Statistics.ISingleStatisticDisplayProperties displayProperties,
            [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
            [ValidatedNotNull] Lazy<ILogger> logger, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory, [ValidatedNotNull] Lazy<ITaskRunner> taskRunner,
            [ValidatedNotNull] IChannelStore channelStore)
            : base(displayProperties.ThrowIfNull(nameof(displayProperties)).SourceChannelTag, analysisSession, dispatcher, logger, semaphoreFactory,
                cancellationSynchronizerFactory, taskRunner, channelStore)
        {
            // The display properties are null-checked inside the base call, which runs before this
            // body, so reading Descriptor here does not meet a null displayProperties.
            m_statisticDescriptor = displayProperties.Descriptor;
        }

        /// <inheritdoc/>
        protected override async Task<IOutingValueRequester<IComparisonMeasurement>?> CreateComparisonValueRequester(
            IOutingDataSpanContext primaryOutingDataSpanContext, IOutingDataSpanContext referenceOutingDataSpanContext,
            CancellationToken cancellationToken)
        {
            _ = primaryOutingDataSpanContext.ThrowIfNull(nameof(primaryOutingDataSpanContext));
            _ = referenceOutingDataSpanContext.ThrowIfNull(nameof(referenceOutingDataSpanContext));

            // Stays null unless every gate below passes: a unit tag exists, the repository returns
            // a context, and both sides of that context are valid.
            IStatisticComparisonValueRequester? returnValue = null;

            // Without a unit for this view-model's tag no load is attempted and null is returned.
            if (TryGetUnitTag() is UnitTag unitTag)
            {
                IStatisticComparisonDataContext? context = await AnalysisSession.SubRangeStatisticComparisonContextRepository
                            .TryLoadSubRangeStatisticComparisonAsync(
                                primaryOutingDataSpanContext.OutingDataSpan, referenceOutingDataSpanContext.OutingDataSpan,
                                m_statisticDescriptor, unitTag, cancellationToken)
                            .ConfigureAwait(false);

                // A context with only one valid side is discarded. For example, a valid primary
                // with an invalid reference gives null, and the base then clears ReferenceValue
                // and Delta and shows the primary value alone.
                if (context is object && context.IsPrimaryValid && context.IsReferenceValid)
                    returnValue = context.Requester;
            }

            return returnValue;
        }

        /// <inheritdoc/>
        protected override async Task<IOutingValueRequester<IMeasurement>?> CreateValueRequester(
            IOutingDataSpanContext primaryOutingDataSpanContext, CancellationToken cancellationToken)
        {
            _ = primaryOutingDataSpanContext.ThrowIfNull(nameof(primaryOutingDataSpanContext));

            IStatisticRequester? statisticRequester = null;

            if (TryGetUnitTag() is UnitTag unitTag)
            {
                (bool result, IStatisticRequester? requester) = await primaryOutingDataSpanContext.TryLoadSubRangeStatisticAsync(m_statisticDescriptor,
                                unitTag, cancellationToken)
                    .ConfigureAwait(false);

                // The load reports success separately from the requester, and the requester is
                // kept only when result is true, so a failed load yields null even if a requester
                // was handed back.
                if (result)
                    statisticRequester = requester;
            }

            return statisticRequester;
        }
    }
}
