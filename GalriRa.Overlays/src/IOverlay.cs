/*
 * Overlay contract: a tag, an Updated event, Connect and Disconnect against a provider repository,
 * and whether rendering clears the canvas first.
 */
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays.Schema;
using System;

namespace GalriRa.Overlays
{
    public interface IOverlay
    {
        OverlayTag Tag { get; }

        event EventHandler Updated;

        void Connect(IOverlayDataProviderRepository providerRepository);
        void Disconnect();

        public bool ClearCanvasOnRender { get; set; }
    }
}
