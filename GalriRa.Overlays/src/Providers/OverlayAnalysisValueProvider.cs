using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Providers
{
    /// <summary>
    /// Publishes one channel's value at the span's cursor, in the channel's stored (SI) unit.
    /// Each cursor move sets the new value before the span's CursorChanged returns, so an overlay
    /// has its value by the time the frame for that cursor is rendered. A channel the outing does
    /// not have publishes no value (null).
    /// </summary>
    public class OverlayAnalysisValueProvider : IOverlayAnalysisValueProvider
    {
        private readonly string m_channelTag;
        private readonly IOutingDataSpanContext m_outingDataSpanContext;
        private readonly INotifiableValue<(OverlayValue?, string)> m_value;
        private readonly object m_lock = new();
        private IChannelDataProvider m_channelDataProvider;
        private bool m_isInitialized;
        private bool m_isDisposed;

        public OverlayAnalysisValueProvider(
            string channelTag,
            IOutingDataSpanContext outingDataSpanContext,
            INotifiableValueFactory notifiableValueFactory)
        {
            m_channelTag = channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
            m_outingDataSpanContext = outingDataSpanContext.ThrowIfNull(nameof(outingDataSpanContext));
            m_value = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory))
                .Create<(OverlayValue?, string)>((null, channelTag));
        }

        public IReadOnlyNotifiableValue<(OverlayValue?, string)> Value => m_value;

        /// <summary>
        /// Loads the channel and publishes the value at the current cursor; then follows the
        /// cursor. Calling it again only publishes the current value.
        /// </summary>
        public void Initialize()
        {
            lock (m_lock)
            {
                if (!m_isInitialized)
                {
                    m_isInitialized = true;
                    m_channelDataProvider = Wait(m_outingDataSpanContext.OutingDataProvider.LoadChannelAsync(m_channelTag));
                    m_outingDataSpanContext.OutingDataSpan.CursorChanged += OutingDataSpan_CursorChanged;
                }

                Publish(m_outingDataSpanContext.OutingDataSpan.Cursor);
            }
        }

        public async ValueTask<IMeasurement> GetValueAtAsync(TimeSpan time, CancellationToken cancellationToken = default)
        {
            var channelDataProvider = m_channelDataProvider
                ?? await m_outingDataSpanContext.OutingDataProvider.LoadChannelAsync(m_channelTag, cancellationToken: cancellationToken).ConfigureAwait(false);

            return channelDataProvider is null
                ? null
                : await channelDataProvider.GetValueAtAsync(time, cancellationToken).ConfigureAwait(false);
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                if (m_isDisposed)
                    return;

                m_isDisposed = true;

                if (m_isInitialized)
                    m_outingDataSpanContext.OutingDataSpan.CursorChanged -= OutingDataSpan_CursorChanged;
            }
        }

        private void OutingDataSpan_CursorChanged(object sender, TimeSpan newCursor)
        {
            lock (m_lock)
            {
                if (!m_isDisposed)
                    Publish(newCursor);
            }
        }

        /// <summary>
        /// Raises Value.ValueChanged on the calling thread when the value or its time changed.
        /// </summary>
        private void Publish(TimeSpan cursor)
        {
            var measurement = m_channelDataProvider is null ? null : Wait(m_channelDataProvider.GetValueAtAsync(cursor));

            m_value.Value = measurement is { HasValue: true }
                ? (new OverlayValue(measurement.AsDouble(), cursor), m_channelTag)
                : (null, m_channelTag);
        }

        /// <summary>
        /// Cached data completes at once; otherwise the calling thread waits for it.
        /// </summary>
        private static T Wait<T>(ValueTask<T> task) =>
            task.IsCompletedSuccessfully ? task.Result : task.AsTask().GetAwaiter().GetResult();
    }
}
