/*
 * Builds and initializes a channel-based data domain for an outing span by trying the configured
 * tag, then the fallback tag, and each of their aliases in turn. For each alias it looks for a
 * recorded channel holding data, then for a defined math channel. It loads that channel's data
 * through the span's provider, picks an interpolator from the channel's interpolation mode, and
 * passes both to the injected domain factory. The first alias that loads wins; otherwise the
 * result is false with null.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Interpolation;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing
{
    public class ChannelDataDomainAsyncFactory : IChannelDataDomainAsyncFactory
    {
        /// <summary>
        /// These services are resolved on first use of .Value inside TryCreateAsync, not when this
        /// factory is constructed.
        /// </summary>
        private readonly Lazy<IChannelTagAliaser> m_channelTagAliaser;
        private readonly Lazy<IMathChannelStore> m_mathChannelStore;
        private readonly Lazy<IInterpolatorSelector> m_interpolatorSelector;
        private readonly ChannelDataDomainFactory m_channelDataDomainFactory;

        public ChannelDataDomainAsyncFactory(
            Lazy<IChannelTagAliaser> channelTagAliaser,
            Lazy<IMathChannelStore> mathChannelStore,
            Lazy<IInterpolatorSelector> interpolatorSelector,
            ChannelDataDomainFactory channelDataDomainFactory)
        {
            this.m_channelTagAliaser = channelTagAliaser ??
                                       throw new ArgumentNullException(nameof(channelTagAliaser));
            this.m_mathChannelStore = mathChannelStore ??
                                      throw new ArgumentNullException(nameof(mathChannelStore));
            this.m_interpolatorSelector = interpolatorSelector ??
                                          throw new ArgumentNullException(nameof(interpolatorSelector));
            this.m_channelDataDomainFactory = channelDataDomainFactory ??
                                              throw new ArgumentNullException(nameof(channelDataDomainFactory));
        }

        /// <summary>
        /// isDatum only excludes math channels flagged as datum dependent; recorded channels are
        /// accepted either way. Exceptions from loading or initialization are not caught.
        /// </summary>
        public async Task<(bool success, IChannelDataDomain? dataDomain)> TryCreateAsync(IOutingDataSpan outingDataSpan,
            IChannelDataDomainConfiguration configuration,
            bool isDatum = false,
            CancellationToken cancellationToken = default)
        {
            if (outingDataSpan == null)
            {
                throw new ArgumentNullException(nameof(outingDataSpan));
            }

            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            IChannelDataDomain? dataDomain = null;
            var outingDataProvider = outingDataSpan.OutingDataProvider;
            var outing = outingDataProvider.Outing;

            // Candidates are tried in the order Tag, then FallbackTag. Blank entries are dropped,
            // and a FallbackTag equal to Tag is tried only once; with an empty Tag, only the
            // fallback is searched.
            var channelTags = new[] {configuration.Tag, configuration.FallbackTag}
                .Where(t => !string.IsNullOrWhiteSpace(t))
                .Distinct();

            foreach (var channelTag in channelTags)
            {
                var tagAndAliases = m_channelTagAliaser.Value.GetTagAndAliases(channelTag, outing).Distinct();

                foreach (var aliasedTag in tagAndAliases)
                {
                    GalriRa.DataAccess.Documents.IChannel? channel = null;

                    // Recorded data takes precedence: the math channel store is consulted only
                    // when no outing channel with data exists under this alias.
                    if (outing.Channels.TryGetChannelContainingData(aliasedTag) is var (channelExists, outingChannel)
                        && channelExists)
                    {
                        channel = outingChannel;
                    }
                    else if (m_mathChannelStore.Value.IsDefined(aliasedTag))
                    {
                        var mathChannel = m_mathChannelStore.Value.GetChannel(aliasedTag, outing);

                        if (mathChannel is not null)
                        {
                            if (!isDatum || !mathChannel.IsDatumDependent)
                            {
                                channel = mathChannel;
                            }
                        }
                    }

                    if (channel is not null)
                    {
                        // Loading uses both the requested tag and the alias that matched. A null
                        // result means this alias gave no data, so the search moves on to the next
                        // alias instead of failing.
                        if (await outingDataProvider.LoadChannelAsync(channelTag, aliasedTag, cancellationToken)
                            .ConfigureAwait(false) is {} channelDataProvider)
                        {
                            // The interpolator maps the channel's double values to timestamps
                            // across the full TimeSpan tick range, so no timestamp is clamped.
                            var interpolator = m_interpolatorSelector
                                .Value
                                .Select(channel.InterpolationMode, DataType.Double, 
                                    TimeSpan.MinValue.Ticks, TimeSpan.MaxValue.Ticks);

                            dataDomain = m_channelDataDomainFactory.Invoke(
                                outingDataSpan,
                                channelDataProvider, interpolator,
                                configuration, aliasedTag);

                            // The domain is initialized before being returned, so the caller
                            // receives it ready to use.
                            await dataDomain.InitializeAsync(cancellationToken)
                                .ConfigureAwait(false);
                            break;
                        }
                    }
                    channel = null;
                }

                // Once an alias has produced a domain, the fallback tag is not tried.
                if (dataDomain is not null)
                {
                    break;
                }
            }

            // Success comes only from whether a domain was assigned, so false always comes with
            // null.
            return (dataDomain is not null, dataDomain);
        }
    }
}
