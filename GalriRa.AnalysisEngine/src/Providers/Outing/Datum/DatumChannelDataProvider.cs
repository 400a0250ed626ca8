/*
 * Keeps one channel's data provider in step with the session's active datum span. When the datum
 * span changes, the base class calls OnDatumChangedAsync. This class then, under its own
 * semaphore, resolves the channel tag (or its alias) for the new span's outing and loads that
 * channel from the span's outing data provider. It stores the result and raises Invalidated so
 * listeners re-read ChannelDataProvider. The getter takes the same semaphore, so a reader never
 * sees the field part-way through being replaced.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Sessions;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum
{
    /// <summary>
    /// Provides datum channel data for the specified tag
    /// </summary>
    public class DatumChannelDataProvider : DatumDataProvider, IDatumChannelDataProvider
    {
        private readonly ISemaphoreSlim m_semaphore;

        private readonly string m_tag;
        private readonly IChannelTagAliaser m_channelTagAliaser;

        private IChannelDataProvider? m_channelDataProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatumChannelDataProvider"/> class.
        /// </summary>
        /// <param name="tag">The channel tag</param>
        /// <param name="analysisEngineSession">The analysis engine session</param>
        /// <param name="semaphoreFactory">The factory method to create a <see cref="ISemaphoreSlim"/> instance.</param>
        /// <param name="cancellationSynchronizerFactory">The factory method to create a <see cref="ICancellationSynchronizer"/> instance.</param>
        /// <param name="channelTagAliaser">The channel tag alaising service</param>
        public DatumChannelDataProvider(string tag, IAnalysisEngineSession analysisEngineSession, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, Func<ICancellationSynchronizer> cancellationSynchronizerFactory, IChannelTagAliaser channelTagAliaser)
            : base(analysisEngineSession, semaphoreFactory, cancellationSynchronizerFactory)
        {
            m_tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(channelTagAliaser));

            // Created by a further call to the factory; this class uses it only around reads and
            // writes of m_channelDataProvider.
            m_semaphore = semaphoreFactory();
        }

        /// <summary>
        /// Runs while the base class holds its own semaphore, so datum changes are applied one at a
        /// time; the old span is not needed because the provider is reloaded from the new one.
        /// </summary>
        protected override Task OnDatumChangedAsync(IOutingDataSpan? oldDatumSpan, IOutingDataSpan? newDatumSpan, CancellationToken cancellationToken)
        {
            return UpdateChannelDataProvider(newDatumSpan, cancellationToken);
        }

        public IChannelDataProvider? ChannelDataProvider
        {
            get
            {
                IChannelDataProvider? retVal = null;

                using (m_semaphore.Enter())
                {
                    retVal = m_channelDataProvider;
                }

                return retVal;
            }
        }

        private async Task UpdateChannelDataProvider(IOutingDataSpan? datumSpan, CancellationToken cancellationToken)
        {
            try
            {
                using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
                {
                    IChannelDataProvider? channelDataProvider = null;

                    // A null span, meaning no active datum, leaves channelDataProvider null, so
                    // the stored provider is cleared rather than kept from the previous datum.
                    if (datumSpan != null)
                    {
                        var outingDataProvider = datumSpan.OutingDataProvider;

                        var tag = m_channelTagAliaser.GetTagOrAlias(m_tag, outingDataProvider.Outing);

                        // Both the configured tag and the outing-specific tag from the aliaser are
                        // passed; the load is awaited inside the lock, so a getter call waits
                        // until it finishes.
                        channelDataProvider = await datumSpan.OutingDataProvider
                            .LoadChannelAsync(m_tag, tag, cancellationToken).ConfigureAwait(false);
                    }

                    m_channelDataProvider = channelDataProvider;
                }

                // Raised after the lock is released, so handlers can read ChannelDataProvider
                // without waiting. If the load is cancelled, the catch below skips this and the
                // previous provider stays in place.
                Invalidate();
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
