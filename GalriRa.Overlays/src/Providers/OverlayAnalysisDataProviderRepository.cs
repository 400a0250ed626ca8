using System;
using System.Collections.Generic;
using Autofac.Features.OwnedInstances;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Providers
{
    /// <summary>
    /// Hands out value providers and playback contexts over the main span and the optional
    /// reference span. Each GetFor call makes a new provider, owned and disposed by this repository.
    /// </summary>
    public class OverlayAnalysisDataProviderRepository : IOverlayAnalysisDataProviderRepository, IDisposable
    {
        private readonly IOutingDataSpanContext m_dataSpanContext;
        private readonly IOutingDataSpanContext m_datumDataSpanContext;
        private readonly OverlayAnalysisValueProviderFactory m_valueProviderFactory;
        private readonly INotifiableValueFactory m_notifiableValueFactory;
        private readonly List<Owned<IOverlayAnalysisValueProvider>> m_valueProviders = new();
        private readonly object m_lock = new();
        private OverlayPlaybackContext m_context;
        private OverlayPlaybackContext m_datumContext;
        private bool m_isDisposed;

        public OverlayAnalysisDataProviderRepository(
            IOutingDataSpanContext dataSpanContext,
            IOutingDataSpanContext datumDataSpanContext,
            OverlayAnalysisValueProviderFactory valueProviderFactory,
            INotifiableValueFactory notifiableValueFactory)
        {
            m_dataSpanContext = dataSpanContext.ThrowIfNull(nameof(dataSpanContext));
            m_datumDataSpanContext = datumDataSpanContext;
            m_valueProviderFactory = valueProviderFactory.ThrowIfNull(nameof(valueProviderFactory));
            m_notifiableValueFactory = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory));
        }

        /// <summary>
        /// Null for the reference run when there is no reference span.
        /// </summary>
        public IOverlayValueProvider GetFor(string channelTag, bool isDatum = false)
        {
            var spanContext = isDatum ? m_datumDataSpanContext : m_dataSpanContext;
            if (spanContext is null)
                return null;

            lock (m_lock)
            {
                var provider = m_valueProviderFactory(channelTag, spanContext);
                m_valueProviders.Add(provider);
                return provider.Value;
            }
        }

        /// <summary>
        /// One context per span, made on first request; null for the reference run when there is
        /// no reference span.
        /// </summary>
        public IOverlayPlaybackContext GetContext(bool isDatum = false)
        {
            lock (m_lock)
            {
                if (isDatum)
                {
                    if (m_datumDataSpanContext is not null)
                        m_datumContext ??= new OverlayPlaybackContext(m_datumDataSpanContext, m_notifiableValueFactory);
                    return m_datumContext;
                }

                return m_context ??= new OverlayPlaybackContext(m_dataSpanContext, m_notifiableValueFactory);
            }
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                if (m_isDisposed)
                    return;

                m_isDisposed = true;

                foreach (var provider in m_valueProviders)
                    provider.Dispose();

                m_valueProviders.Clear();
                m_context?.Dispose();
                m_datumContext?.Dispose();
            }
        }
    }
}
