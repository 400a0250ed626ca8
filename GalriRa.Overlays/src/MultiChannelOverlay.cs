/*
 * Base for overlays fed by several channels: on Connect it looks up a value provider per channel
 * tag for the primary and/or datum source, subscribes to its value changes and initializes it.
 * Each change is unpacked into a value and channel tag and passed to OnNewChannelValue; a true
 * result raises Updated. Disconnect unsubscribes and forgets the providers, and since the
 * inherited Connect calls Disconnect first, reconnecting does not subscribe twice.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays.Schema;

namespace GalriRa.Overlays
{
    public abstract class MultiChannelOverlay : UnitSchemeAwareOverlay, IOverlay
    {
        /// <summary>
        /// Checked non-null in the constructor, with every tag also required to be non-blank.
        /// </summary>
        private readonly IReadOnlyList<string> m_channelTags;
        /// <summary>
        /// Each provider list exists only when its source is in use; otherwise it is null, so every
        /// access is guarded by the matching flag.
        /// </summary>
        private readonly List<IOverlayValueProvider> m_primaryValueProviders;
        private readonly List<IOverlayValueProvider> m_datumValueProviders;
        /// <summary>
        /// Guards both provider lists while Connect fills them and Disconnect empties them.
        /// </summary>
        private readonly object m_providerLock = new();
        private readonly bool m_usePrimary;
        private readonly bool m_useDatum;

        /// <summary>
        /// Defaults to true, so OverlayRendererBase clears the canvas before each render unless
        /// this is turned off.
        /// </summary>
        public bool ClearCanvasOnRender { get; set; } = true;

        /// <summary>
        /// Receives a value, possibly null, with its channel tag and source; returning true raises
        /// Updated.
        /// </summary>
        protected abstract bool OnNewChannelValue(string channelTag, OverlayValue? value, bool isDatum);

        protected MultiChannelOverlay(
            IReadOnlyList<string> channelTags,
            IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
            OverlayTag overlayTag,
            OverlayDataSource overlayDataSource)
            : base(overlaysUnitSchemeProvider, overlayTag, overlayDataSource)
        {
            m_channelTags = channelTags.ThrowIfNull(nameof(channelTags));
            foreach (var channelTag in channelTags)
                channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
            
            // Both sets both flags: with two channel tags and Both, Connect asks the repository
            // for up to four providers.
            m_usePrimary = overlayDataSource == OverlayDataSource.Primary || overlayDataSource == OverlayDataSource.Both;
            m_useDatum = overlayDataSource == OverlayDataSource.Datum || overlayDataSource == OverlayDataSource.Both;

            if (m_usePrimary)
                m_primaryValueProviders = new(m_channelTags.Count);
            if (m_useDatum)
                m_datumValueProviders = new(m_channelTags.Count);
        }

        public override void Connect(IOverlayDataProviderRepository providerRepository)
        {
            // Base Connect ends up calling this class's Disconnect first, which unsubscribes and
            // clears providers from any earlier connection.
            base.Connect(providerRepository);

            lock (m_providerLock)
            {
                foreach (var channelTag in m_channelTags)
                {
                    if (m_usePrimary)
                    {
                        var provider = providerRepository.GetFor(channelTag);
                        // A tag with no provider is skipped silently, so that channel simply never
                        // reports values.
                        if (provider is not null)
                        {
                            m_primaryValueProviders.Add(provider);

                            // Subscribing before Initialize means any value that Initialize
                            // publishes already reaches the handler.
                            provider.Value.ValueChanged += PrimaryOverlayValueProvider_Value_ValueChanged;
                            provider.Initialize();
                        }
                    }
                    
                    if (m_useDatum)
                    {
                        var provider = providerRepository.GetFor(channelTag, isDatum: true);
                        if (provider is not null)
                        {
                            m_datumValueProviders.Add(provider);

                            provider.Value.ValueChanged += DatumOverlayValueProvider_Value_ValueChanged;
                            provider.Initialize();
                        }
                    }
                }
            }
        }

        public override void Disconnect()
        {
            base.Disconnect();

            lock (m_providerLock)
            {
                if (m_usePrimary)
                {
                    foreach (var provider in m_primaryValueProviders)
                    {
                        provider.Value.ValueChanged -= PrimaryOverlayValueProvider_Value_ValueChanged;
                    }

                    m_primaryValueProviders.Clear();
                }
                
                if (m_useDatum)
                {
                    foreach (var provider in m_datumValueProviders)
                    {
                        provider.Value.ValueChanged -= DatumOverlayValueProvider_Value_ValueChanged;
                    }

                    m_datumValueProviders.Clear();
                }
            }
        }

        private void PrimaryOverlayValueProvider_Value_ValueChanged(object sender, ValueChangedEventArgs<(OverlayValue?, string)> e)
        {
            (OverlayValue? value, string channelTag) = e.NewValue;

            // Values from primary providers are passed with isDatum false; the channel tag comes
            // from the event tuple, and the sender is not used.
            if (OnNewChannelValue(channelTag, value, isDatum: false))
                OnUpdated(EventArgs.Empty);
        }

        private void DatumOverlayValueProvider_Value_ValueChanged(object sender, ValueChangedEventArgs<(OverlayValue?, string)> e)
        {
            (OverlayValue? value, string channelTag) = e.NewValue;
            
            // Same as the primary handler, but the value is marked as datum.
            if (OnNewChannelValue(channelTag, value, isDatum: true))
                OnUpdated(EventArgs.Empty);
        }
    }
}
