/*
 * Hands out channel comparison value requesters through a concurrent weak-reference cache keyed by
 * comparison configuration, so equal configurations share one requester. On a miss it loads the
 * primary channel, then the reference channel, from their spans' outing data providers. It checks
 * that the configured unit is valid for each channel's quantity. Only when both checks pass does
 * it build a requester through the factory. Failure is reported as a false flag with a null
 * requester, and a missing channel or rejected unit is never thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Tags.Schema;
using Qualefen.Caching;
using Qualefen.Services;
using Qualefen.Logging;

// ReSharper disable VariableHidesOuterVariable
namespace GalriRa.AnalysisEngine.Presenter
{
    public class ChannelComparisonRequesterRepository : IChannelComparisonRequesterRepository
    {
        private readonly IUnitsDatabaseService m_unitsDatabaseService;
        private readonly ILogger m_logger;
        private readonly ChannelComparisonValueRequesterFactory m_channelComparisonValueRequesterFactory;
        /// <summary>
        /// Lazy, so the cache is created on the first request.
        /// </summary>
        private readonly Lazy<IConcurrentWeakReferenceCache<IChannelComparisonConfiguration, IChannelComparisonValueRequester>> m_channelComparisonValueRequesterCache;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public ChannelComparisonRequesterRepository(
            IUnitsDatabaseService unitsDatabaseService,
            ILogger logger,
            ChannelComparisonValueRequesterFactory channelComparisonValueRequesterFactory,
            Lazy<IConcurrentWeakReferenceCache<IChannelComparisonConfiguration, IChannelComparisonValueRequester>> channelComparisonValueRequesterCache)
        {
            m_unitsDatabaseService = unitsDatabaseService ?? throw new ArgumentNullException(nameof(unitsDatabaseService));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
            m_channelComparisonValueRequesterFactory = channelComparisonValueRequesterFactory ?? throw new ArgumentNullException(nameof(channelComparisonValueRequesterFactory));
            m_channelComparisonValueRequesterCache = channelComparisonValueRequesterCache ?? throw new ArgumentNullException(nameof(channelComparisonValueRequesterCache));
        }

        #region IChannelComparisonRequesterRepository Members
        /// <summary>
        /// Throws only for a null configuration; a missing channel or an invalid unit yields
        /// (false, null) instead.
        /// </summary>
        public async Task<(bool success, IChannelComparisonValueRequester item)> TryGetComparisonValueRequesterAsync(IChannelComparisonConfiguration channelComparisonConfiguration, CancellationToken cancellationToken = default)
        {
            if (channelComparisonConfiguration is null)
            {
                throw new ArgumentNullException(nameof(channelComparisonConfiguration));
            }

            var requester = await m_channelComparisonValueRequesterCache
                .Value
                .GetOrAddAsync(channelComparisonConfiguration, async () =>
                {
                    IChannelComparisonValueRequester requester = null;

                    var (primaryChannelDataProviderSuccess, primaryChannelDataProvider) = await TryLoadChannelDataProviderAsync(
                        channelComparisonConfiguration.PrimaryOutingDataSpan,
                        channelComparisonConfiguration.PrimaryAliasedTag,
                        channelComparisonConfiguration,
                        cancellationToken
                    ).ConfigureAwait(false);

                    if (primaryChannelDataProviderSuccess)
                    {
                        // The reference channel is loaded only after the primary succeeds, so a
                        // failed primary costs a single load.
                        var (referenceChannelDataProviderSuccess, referenceChannelDataProvider) = await TryLoadChannelDataProviderAsync(
                            channelComparisonConfiguration.ReferenceOutingDataSpan,
                            channelComparisonConfiguration.ReferenceAliasedTag,
                            channelComparisonConfiguration,
                            cancellationToken
                        ).ConfigureAwait(false);

                        if (referenceChannelDataProviderSuccess)
                        {
                            // Built only when both providers passed the unit check; in every other
                            // case requester stays null.
                            requester = m_channelComparisonValueRequesterFactory(
                                primaryChannelDataProvider,
                                referenceChannelDataProvider,
                                channelComparisonConfiguration.PrimaryOutingDataSpan,
                                channelComparisonConfiguration.ReferenceOutingDataSpan,
                                channelComparisonConfiguration.UnitTag
                            );
                        }
                    }

                    return requester;
                }, false)
                .ConfigureAwait(false);

            // Success is derived from the requester being non-null, whether it came from the cache
            // or was just built.
            return (requester is object, requester);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Loads the channel through the span's outing data provider, using the configuration's
        /// shared tag together with this span's aliased tag.
        /// </summary>
        private async Task<(bool success, IChannelDataProvider item)> TryLoadChannelDataProviderAsync(
            IOutingDataSpan outingDataSpan,
            string aliasedTag,
            IChannelComparisonConfiguration channelComparisonConfiguration,
            CancellationToken cancellationToken)
        {
            IChannelDataProvider channelDataProvider = await outingDataSpan.OutingDataProvider.LoadChannelAsync(channelComparisonConfiguration.Tag, aliasedTag, cancellationToken)
                .ConfigureAwait(false);

            if (channelDataProvider is object)
            {
                var unit = channelComparisonConfiguration.UnitTag;
                // The quantity comes from the loaded channel's own unit tag; the configured unit
                // must be valid for that quantity.
                var dimension = new QuantityTag(channelDataProvider.UnitTag);

                if (!m_unitsDatabaseService.IsValidUnit(dimension, unit))
                {
                    // The channel is dropped rather than converted, so a unit mismatch on either
                    // side fails the whole comparison.
                    channelDataProvider = null;
                    m_logger.Log(LogSeverity.Error, $"The unit '{unit}' is invalid for channel '{aliasedTag}' with quantity '{dimension}'.");
                }
            }

            // False when the provider returned no channel or the unit check rejected it.
            return (channelDataProvider is object, channelDataProvider);
        }
        #endregion
    }
}
