/*
 * Adds an outing span to the channel requester base and re-queries the value whenever the span's
 * cursor changes, so derived requesters read OutingDataSpan.Cursor inside RequestNewValueAsync.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Services;
using Qualefen.Threading;
using System;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
    public abstract class ChannelInstantaneousValueRequesterBase<TChannelDataProvider, TMeasurement>
        : ChannelValueRequesterBase<TChannelDataProvider, TMeasurement>
        where TChannelDataProvider : class, IInvalidatable
        where TMeasurement : class
    {
        /// <summary>
        /// Guards the unsubscribe so repeated Dispose calls remove the cursor handler once.
        /// </summary>
        private bool m_isDisposed;

        protected ChannelInstantaneousValueRequesterBase
        (
            TChannelDataProvider channelDataProvider,
            IOutingDataSpan outingDataSpan,
            IUnitsDatabaseService unitsDatabaseService,
            ITaskRunner taskRunner,
            Func<ICancellationSynchronizer> cancellationSynchronizerFactory
        )
            : base(channelDataProvider, unitsDatabaseService, taskRunner, cancellationSynchronizerFactory)
        {
            OutingDataSpan = outingDataSpan
                ?? throw new ArgumentNullException(nameof(outingDataSpan));

            OutingDataSpan.CursorChanged += OutingDataSpan_CursorChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                OutingDataSpan.CursorChanged -= OutingDataSpan_CursorChanged;
            }

            // The span handler is removed here before the provider base removes its Invalidated
            // handler.
            base.Dispose(disposing);
        }

        public IOutingDataSpan OutingDataSpan { get; }

        /// <summary>
        /// The newCursor argument is not used; derived requests read OutingDataSpan.Cursor
        /// themselves when they run.
        /// </summary>
        private async void OutingDataSpan_CursorChanged(object sender, TimeSpan newCursor)
        {
            await TriggerUpdateAsync().ConfigureAwait(false);
        }
    }
}
