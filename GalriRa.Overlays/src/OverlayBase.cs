/*
 * Root of the overlay hierarchy: holds the tag, raises Updated through OnUpdated, and on Connect
 * fetches a playback context from the provider repository, which Disconnect clears again.
 */
using System;
using GalriRa.DataAccess.Documents;
using GalriRa.Overlays.Providers;
using Qualefen.Extensions;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Attributes;

namespace GalriRa.Overlays
{
    public abstract class OverlayBase
    {
        private readonly OverlayDataSource m_overlayDataSource;

        protected IOverlayPlaybackContext Context { get; private set; }

        public OverlayTag Tag { get; }

        public event EventHandler Updated;

        protected OverlayBase(OverlayTag overlayTag, OverlayDataSource overlayDataSource)
        {
            Tag = overlayTag;
            m_overlayDataSource = overlayDataSource;
        }

        protected virtual void OnUpdated(EventArgs e)
        {
            Updated?.Invoke(this, e);
        }

        public virtual void Connect([ValidatedNotNull] IOverlayDataProviderRepository providerRepository)
        {
            providerRepository.ThrowIfNull(nameof(providerRepository));
            
            // Disconnect is virtual, so derived cleanup runs before the new context is taken, and
            // repeated Connect calls start from a clean state.
            Disconnect();

            // Only a Datum source asks for the datum context; Primary and Both both use the
            // primary context.
            Context = providerRepository.GetContext(isDatum: m_overlayDataSource == OverlayDataSource.Datum);
        }

        public virtual void Disconnect()
        {
            Context = null;
        }
    }
}
