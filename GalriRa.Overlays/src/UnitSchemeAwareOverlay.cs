/*
 * Adds unit-scheme tracking to an overlay: while connected it listens for unit scheme changes and
 * passes each new scheme to UpdateUnit, raising Updated when that returns true. Connect also
 * applies the current scheme at once, and Dispose disconnects only on its first call.
 */
using Qualefen.Threading;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Schema;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Attributes;
using Qualefen.Extensions;
using System;

namespace GalriRa.Overlays
{
    public abstract class UnitSchemeAwareOverlay :
        OverlayBase,
        IDisposable
    {
        private readonly IOverlaysUnitSchemeProvider m_overlaysUnitSchemeProvider;
        private readonly object m_lock = new();
        /// <summary>
        /// Set on the first Dispose(true), so later Dispose calls skip Disconnect.
        /// </summary>
        private bool m_isDisposed;

        protected UnitSchemeAwareOverlay(
            IOverlaysUnitSchemeProvider unitSchemeProvider,
            OverlayTag overlayTag,
            OverlayDataSource overlayDataSource)
            : base(overlayTag, overlayDataSource)
        {
            m_overlaysUnitSchemeProvider = unitSchemeProvider.ThrowIfNull(nameof(unitSchemeProvider));
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed)
            {
                if (disposing)
                {
                    m_isDisposed = true;
                    // Disconnect is virtual, so derived classes' provider cleanup runs here too.
                    Disconnect();
                }
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns false by default, so a unit change triggers Updated only when a subclass
        /// overrides this and returns true.
        /// </summary>
        protected virtual bool UpdateUnit(UnitSchemeTag unitSchemeTag) => false;

        public override void Connect(
            [ValidatedNotNull] IOverlayDataProviderRepository providerRepository)
        {
            // base.Connect has already run Disconnect, which removed any earlier subscription, so
            // the handler below is attached once per connection.
            base.Connect(providerRepository);
            
            // Connect the unit scheme provider to deliver updates
            m_overlaysUnitSchemeProvider
                .UnitSchemeTag.ValueChanged += OverlaysUnitSchemeProivider_UnitSchemeTag_ValueChanged;

            // Update current unit
            lock (m_lock)
            {
                // Applying the current value now means the overlay reflects the scheme without
                // waiting for the next change event.
                if (UpdateUnit(m_overlaysUnitSchemeProvider.UnitSchemeTag.Value))
                    OnUpdated(EventArgs.Empty);
            }
        }

        public override void Disconnect()
        {
            base.Disconnect();

            // Disconnect the unit scheme provider
            m_overlaysUnitSchemeProvider
                .UnitSchemeTag.ValueChanged -= OverlaysUnitSchemeProivider_UnitSchemeTag_ValueChanged;
        }

        private void OverlaysUnitSchemeProivider_UnitSchemeTag_ValueChanged(object sender, Qualefen.ValueChangedEventArgs<UnitSchemeTag> e)
        {
            // m_lock keeps this from overlapping the initial UpdateUnit call made in Connect.
            lock (m_lock)
            {
                if (UpdateUnit(e.NewValue))
                    OnUpdated(EventArgs.Empty);
            }
        }
    }
}
