/*
 * Loads comparison contexts between a primary and a reference outing data span, either for one
 * channel or for a sub-range statistic. Each load builds an equatable configuration from its
 * inputs and enters a semaphore keyed by that configuration. It then asks the matching requester
 * repository for a requester and wraps the outcome in a data context from an injected factory. A
 * channel load first resolves each span's aliased tag and checks whether that tag has data in the
 * outing or is a defined math channel. Collaborators are held as Lazy wrappers, so each one is
 * created the first time a load reads its Value.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Presenter.Contexts.Repositories
{
    /// <summary>
    /// One instance serves both comparison interfaces. Its fields are readonly collaborators, and
    /// the only state a load keeps is held in locals.
    /// </summary>
    public class ComparisonContextRepository : IChannelComparisonContextRepository, ISubRangeStatisticComparisonContextRepository
    {
        /// <summary>
        /// Maps the caller's tag to the name used for it in a given outing, so the two spans can
        /// use different names for the same channel.
        /// </summary>
        private readonly Lazy<IChannelTagAliaser> m_channelTagAliaser;
        private readonly ChannelComparisonConfigurationFactory m_channelComparisonConfigurationFactory;
        /// <summary>
        /// Used as a fallback in GetChannelInformationFor when the outing does not record the
        /// aliased tag, so a defined math channel still counts as data.
        /// </summary>
        private readonly Lazy<IMathChannelStore> m_mathChannelStore;
        /// <summary>
        /// Keyed by channel comparison configuration; a channel load holds the handle from
        /// EnterAsync while it looks up the requester.
        /// </summary>
        private readonly Lazy<ISemaphoreRepository<IChannelComparisonConfiguration>> m_channelSemaphoreRepository;
        /// <summary>
        /// Keyed by statistic comparison configuration, in the same way as the channel semaphore
        /// repository, for sub-range statistic loads.
        /// </summary>
        private readonly Lazy<ISemaphoreRepository<IStatisticComparisonConfiguration>> m_statisticSemaphoreRepository;
        private readonly Lazy<IChannelComparisonRequesterRepository> m_channelComparisonRequesterRepository;
        private readonly Lazy<IStatisticComparisonRequesterRepository> m_statisticComparisonRequesterRepository;
        private readonly Func<ISemaphoreSlim> m_semaphoreFactory;
        private readonly StatisticComparisonConfigurationFactory m_statisticComparisonConfigurationFactory;
        private readonly ChannelComparisonDataContextFactory m_channelComparisonDataContextFactory;
        private readonly StatisticComparisonDataContextFactory m_statisticComparisonDataContextFactory;
        /// <summary>
        /// Receives the FileNotFoundException from a channel requester lookup, which the channel
        /// load logs instead of rethrowing.
        /// </summary>
        private readonly ILogger m_logger;

        /// <summary>
        /// Every argument is required, and a null one throws ArgumentNullException with its
        /// parameter name. The Lazy wrappers are stored without being evaluated, so construction
        /// creates none of the lazily held collaborators.
        /// </summary>
        public ComparisonContextRepository(Lazy<IMathChannelStore> mathChannelStore,
                                           Lazy<IChannelTagAliaser> channelTagAliaser,
                                           Lazy<ISemaphoreRepository<IChannelComparisonConfiguration>> channelSemaphoreRepository,
                                           Lazy<ISemaphoreRepository<IStatisticComparisonConfiguration>> statisticSemaphoreRepository,
                                           Lazy<IChannelComparisonRequesterRepository> channelComparisonRequesterRepository,
                                           Lazy<IStatisticComparisonRequesterRepository> statisticComparisonRequesterRepository,
                                           Func<ISemaphoreSlim> semaphoreFactory,
                                           ChannelComparisonConfigurationFactory channelComparisonConfigurationFactory,
                                           StatisticComparisonConfigurationFactory statisticComparisonConfigurationFactory,
                                           ChannelComparisonDataContextFactory channelComparisonDataContextFactory,
                                           StatisticComparisonDataContextFactory statisticComparisonDataContextFactory,
                                           ILogger logger)
        {
            m_mathChannelStore = mathChannelStore ?? throw new ArgumentNullException(nameof(mathChannelStore));
            m_channelTagAliaser = channelTagAliaser ?? throw new ArgumentNullException(nameof(channelTagAliaser));
            m_channelSemaphoreRepository = channelSemaphoreRepository ?? throw new ArgumentNullException(nameof(channelSemaphoreRepository));
            m_statisticSemaphoreRepository = statisticSemaphoreRepository ?? throw new ArgumentNullException(nameof(statisticSemaphoreRepository));
            m_channelComparisonRequesterRepository = channelComparisonRequesterRepository ?? throw new ArgumentNullException(nameof(channelComparisonRequesterRepository));
            m_statisticComparisonRequesterRepository = statisticComparisonRequesterRepository ?? throw new ArgumentNullException(nameof(statisticComparisonRequesterRepository));
            m_semaphoreFactory = semaphoreFactory ?? throw new ArgumentNullException(nameof(semaphoreFactory));
            m_channelComparisonConfigurationFactory = channelComparisonConfigurationFactory ?? throw new ArgumentNullException(nameof(channelComparisonConfigurationFactory));
            m_statisticComparisonConfigurationFactory = statisticComparisonConfigurationFactory ?? throw new ArgumentNullException(nameof(statisticComparisonConfigurationFactory));
            m_channelComparisonDataContextFactory = channelComparisonDataContextFactory ?? throw new ArgumentNullException(nameof(channelComparisonDataContextFactory));
            m_statisticComparisonDataContextFactory = statisticComparisonDataContextFactory ?? throw new ArgumentNullException(nameof(statisticComparisonDataContextFactory));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Missing data or a failed lookup does not throw here. The caller gets a context with a
        /// null requester and both data flags false. A null span throws ArgumentNullException
        /// before any work is done.
        /// </summary>
        public async Task<IChannelComparisonDataContext> TryLoadChannelComparisonAsync(IOutingDataSpan primaryOutingDataSpan,
                                                                                       IOutingDataSpan referenceOutingDataSpan,
                                                                                       string tag,
                                                                                       UnitTag unitTag,
                                                                                       CancellationToken cancellationToken = default)
        {
            if (primaryOutingDataSpan == null)
            {
                throw new ArgumentNullException(nameof(primaryOutingDataSpan));
            }
            if (referenceOutingDataSpan == null)
            {
                throw new ArgumentNullException(nameof(referenceOutingDataSpan));
            }
            // The tag is validated only after both spans have been checked, so a null span is
            // reported first.
            StringExtensions.ThrowIfNullOrWhiteSpace(tag, nameof(tag));

            // Stays null unless the repository reports a requester, so every failure path reaches
            // the context factory with null.
            IChannelComparisonValueRequester? requester = null;
            
            (String primaryAliasedTag, Boolean hasPrimaryChannelData) = GetChannelInformationFor(primaryOutingDataSpan, tag);
            (String referenceAliasedTag, Boolean hasReferenceChannelData) = GetChannelInformationFor(referenceOutingDataSpan, tag);

            // The configuration carries both aliased tags, so outings that name the channel
            // differently still compare under one unaliased tag. It must be built before entering,
            // because it is also the semaphore key.
            IChannelComparisonConfiguration channelComparisonConfiguration = m_channelComparisonConfigurationFactory(primaryOutingDataSpan,
                                                                                                                      referenceOutingDataSpan,
                                                                                                                      tag,
                                                                                                                      primaryAliasedTag,
                                                                                                                      referenceAliasedTag,
                                                                                                                      unitTag);

            // The using disposes the handle returned by EnterAsync on every exit path, including
            // exceptions the catch below does not handle, such as cancellation.
            using (await m_channelSemaphoreRepository.Value.EnterAsync(channelComparisonConfiguration, cancellationToken)
                                                     .ConfigureAwait(false))
            {
                // Only FileNotFoundException is caught; any other exception from the lookup,
                // cancellation included, propagates out of this method.
                try
                {
                    (Boolean hasRequester, IChannelComparisonValueRequester requesterResult) =
                        await m_channelComparisonRequesterRepository.Value.TryGetComparisonValueRequesterAsync(channelComparisonConfiguration, cancellationToken)
                                                                          .ConfigureAwait(false);

                    // When a requester is found, the per-span flags from GetChannelInformationFor
                    // stay unchanged. For example, primary true with reference false can come with
                    // a non-null requester.
                    if (hasRequester)
                    {
                        requester = requesterResult;
                    }
                    else
                    {
                        // A false result overrides the earlier data checks. Even if both spans
                        // contain the channel, having no requester means the context reports no
                        // data for either span.
                        hasPrimaryChannelData = false;
                        hasReferenceChannelData = false;
                    }
                }
                catch (FileNotFoundException error)
                {
                    // A missing file is treated like having no requester: both flags are cleared
                    // and the requester stays null.
                    hasPrimaryChannelData = false;
                    hasReferenceChannelData = false;
                    
                    // The error is logged and not rethrown, so the caller still receives a
                    // context.
                    m_logger.LogException(error);
                }
            }

            // The requester is either the repository's result or null. Null happens only on a
            // false result or a caught FileNotFoundException, and in both cases both flags are
            // false.
            return m_channelComparisonDataContextFactory(tag, requester, hasPrimaryChannelData, hasReferenceChannelData);
        }

        /// <summary>
        /// Unlike the channel load, this path checks no data up front and catches no exceptions
        /// from the lookup. Validity comes only from whether a requester was obtained.
        /// </summary>
        public async Task<IStatisticComparisonDataContext> TryLoadSubRangeStatisticComparisonAsync(IOutingDataSpan primaryOutingDataSpan,
                                                                                                          IOutingDataSpan referenceOutingDataSpan,
                                                                                                          IStatisticDescriptor statisticDescriptor,
                                                                                                          UnitTag unitTag,
                                                                                                          CancellationToken cancellationToken = default)
        {
            if (primaryOutingDataSpan == null)
            {
                throw new ArgumentNullException(nameof(primaryOutingDataSpan));
            }
            if (referenceOutingDataSpan == null)
            {
                throw new ArgumentNullException(nameof(referenceOutingDataSpan));
            }
            if (statisticDescriptor == null)
            {
                throw new ArgumentNullException(nameof(statisticDescriptor));
            }
            
            // Stays null unless the repository reports a requester.
            IStatisticComparisonValueRequester? requester = null;

            // Built before entering the semaphore, because it is the key for the statistic
            // semaphore repository.
            IStatisticComparisonConfiguration configuration = m_statisticComparisonConfigurationFactory(primaryOutingDataSpan,
                                                                                                        referenceOutingDataSpan,
                                                                                                        statisticDescriptor,
                                                                                                        unitTag);

            // Follows the same pattern as the channel load: the handle is disposed on every exit,
            // including exceptions from the lookup, which propagate.
            using (await m_statisticSemaphoreRepository.Value.EnterAsync(configuration, cancellationToken).ConfigureAwait(false))
            {
                (Boolean hasReqeuster, IStatisticComparisonValueRequester requesterResult) =
                    await m_statisticComparisonRequesterRepository.Value.TryGetSubRangeStatisticComparisonValueRequesterAsync(configuration, cancellationToken)
                                                                      .ConfigureAwait(false);

                // A false result leaves the requester null; the returned item is ignored in that
                // case.
                if (hasReqeuster) { requester = requesterResult; }
            }

            // Validity depends only on whether a requester is present.
            Boolean isValid = requester != null;
                
            // The same value is passed for both boolean arguments, so they always match: both true
            // with a requester, both false without one.
            return m_statisticComparisonDataContextFactory(requester, isValid, isValid);
        }

        /// <summary>
        /// Returns the tag as aliased for the span's outing, and whether data exists for it. For
        /// example, an aliased tag that the outing lacks but the math channel store defines still
        /// yields true.
        /// </summary>
        private (String, Boolean) GetChannelInformationFor(IOutingDataSpan outingDataSpan, String tag)
        {
            // The aliasing and the data check both use the outing behind the span's data provider.
            IOuting outing = outingDataSpan.OutingDataProvider.Outing;
            String aliasedTag = m_channelTagAliaser.Value.GetTagOrAlias(tag, outing, true);

            // The || short-circuits, so the math channel store is created and queried only when
            // the outing lacks the aliased channel.
            Boolean hasChannelData = outing.ContainsChannelData(aliasedTag) || m_mathChannelStore.Value.IsDefined(aliasedTag);
            
            return (aliasedTag, hasChannelData);
        }
    }
}
