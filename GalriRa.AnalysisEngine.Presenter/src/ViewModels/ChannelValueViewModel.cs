/*
 * Shows the live value of one channel in the current primary span. Initialization, a primary
 * change and a unit scheme change all go through UpdateRequesterAsync, which detaches the previous
 * channel requester, loads the channel for the tag and unit, and subscribes to its ValueChanged;
 * that event then writes Value. Uninitialize and Dispose only detach the handler. The base class
 * invokes these hooks under its semaphore, so requester swaps do not overlap.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.Data;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels {
    public class ChannelValueViewModel : ValueViewModelBase, IChannelViewModel {
        /// <summary>
        /// The one requester whose ValueChanged is currently wired to this view model; it is null
        /// when no usable channel was found.
        /// </summary>
        private IChannelValueRequester? m_channelValueRequester;
        private bool m_disposed;

        [Obsolete("ViewModels should only be created through Autofac")]
        public ChannelValueViewModel(string tag, [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger, [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory, IChannelStore channelStore) : base(tag, analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory, channelStore) {
        }

        protected override void Dispose(bool disposing) {
            // The requester is detached only once, but base.Dispose is still called every time and
            // applies its own guard.
            if (!m_disposed && disposing) {
                m_disposed = true;

                if (m_channelValueRequester is { } channelValueRequester) {
                    channelValueRequester.ValueChanged -= m_channelValueRequester_ValueChanged;
                }
            }

            base.Dispose(disposing);
        }

        protected override async ValueTask OnInitializeAsync(IOutingDataSpanContext? primary, IOutingDataSpanContext? datum, UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken) {
            await base.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken).ConfigureAwait(false);

            await UpdateRequesterAsync(primary, cancellationToken).ConfigureAwait(false);
        }

        protected override async ValueTask OnUninitializeAsync(IOutingDataSpanContext? primary, IOutingDataSpanContext? datum, CancellationToken cancellationToken) {
            await base.OnUninitializeAsync(primary, datum, cancellationToken).ConfigureAwait(false);

            // The requester is dropped so that a later initialization subscribes afresh.
            if (m_channelValueRequester is { } channelValueRequester) {
                channelValueRequester.ValueChanged -= m_channelValueRequester_ValueChanged;
                m_channelValueRequester = null;
            }
        }

        protected override async ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext? oldPrimary, IOutingDataSpanContext? newPrimary, CancellationToken cancellationToken) {
            await base.OnPrimaryChangedAsync(oldPrimary, newPrimary, cancellationToken).ConfigureAwait(false);

            await UpdateRequesterAsync(newPrimary, cancellationToken).ConfigureAwait(false);
        }

        protected override async ValueTask OnUnitSchemeChangedAsync(UnitSchemeTag oldUnitSchemeTag, UnitSchemeTag newUnitSchemeTag, CancellationToken cancellationToken) {
            await base.OnUnitSchemeChangedAsync(oldUnitSchemeTag, newUnitSchemeTag, cancellationToken).ConfigureAwait(false);

            // The unit scheme hook has no primary argument, so the session's current PrimarySpan
            // value is read directly.
            await UpdateRequesterAsync(AnalysisSession.PrimarySpan.Value, cancellationToken).ConfigureAwait(false);
        }

        private async Task UpdateRequesterAsync(IOutingDataSpanContext? primarySpan, CancellationToken cancellationToken) {
            // The old requester is detached before any await, so its events stop writing Value
            // even if the loading below is cancelled or throws.
            if (m_channelValueRequester is { } channelValueRequester) {
                channelValueRequester.ValueChanged -= m_channelValueRequester_ValueChanged;
                m_channelValueRequester = null;
            }

            IChannelValueRequester? newChannelValueRequester = null;

            // A null span, a missing unit tag, or a channel that is null, invalid or has no data
            // all leave no requester.
            if (primarySpan is { }) {
                if (TryGetUnitTag() is { } unitTag) {
                    var channel = await primarySpan.TryLoadChannelAsync(Tag, unitTag, cancellationToken).ConfigureAwait(false);

                    if (channel is { IsValid: true, HasChannelData: true }) {
                        channel.Requester.ValueChanged += m_channelValueRequester_ValueChanged;

                        newChannelValueRequester = channel.Requester;
                    }
                }
            }

            // Without a requester, Value is cleared; with one, Value keeps its previous content
            // until the new requester raises ValueChanged.
            if (newChannelValueRequester is null) {
                Value = null;
            }

            m_channelValueRequester = newChannelValueRequester;
        }

        private void m_channelValueRequester_ValueChanged(object? sender, IMeasurement? value, CancellationToken cancellationToken) {
            // Notifications carrying a cancelled token are dropped and leave Value unchanged.
            if (!cancellationToken.IsCancellationRequested) {
                Value = value;
            }
        }
    }
}
