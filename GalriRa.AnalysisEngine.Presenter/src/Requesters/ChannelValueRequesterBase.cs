/*
 * Holds the channel provider shared by the channel requesters and re-queries the value whenever
 * that provider raises Invalidated; disposing removes that handler once before the outing base
 * runs.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Attributes;
using Qualefen.Services;
using Qualefen.Threading;
using System;

namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
    public abstract class ChannelValueRequesterBase<TChannelDataProvider, TMeasurement>
        : OutingValueRequester<TMeasurement>
        where TChannelDataProvider : class, IInvalidatable
        where TMeasurement : class
    {
        private bool m_isDisposed;

        protected ChannelValueRequesterBase
        (
            [ValidatedNotNull] TChannelDataProvider channelDataProvider,
            IUnitsDatabaseService unitsDatabaseService,
            ITaskRunner taskRunner,
            Func<ICancellationSynchronizer> cancellationSynchronizerFactory
        )
            : base(unitsDatabaseService, taskRunner, cancellationSynchronizerFactory)
        {
            // A null provider throws ArgumentNullException before the Invalidated handler is
            // attached.
            ChannelDataProvider = channelDataProvider
                ?? throw new ArgumentNullException(nameof(channelDataProvider));

            ChannelDataProvider.Invalidated += ChannelDataProvider_OnInvalidated;
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call skip the unsubscribe.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                ChannelDataProvider.Invalidated -= ChannelDataProvider_OnInvalidated;
            }

            base.Dispose(disposing);
        }

        protected TChannelDataProvider ChannelDataProvider { get; }

        /// <summary>
        /// TriggerUpdateAsync does nothing when there are no subscribers, so an invalidation with
        /// no subscribers costs no fetch.
        /// </summary>
        private async void ChannelDataProvider_OnInvalidated(object sender, EventArgs e)
        {
            await TriggerUpdateAsync().ConfigureAwait(false);
        }
    }
}
