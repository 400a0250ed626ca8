/*
 * Disposable, indexable collection of rendered overlays with add, lookup and clear, plus Connect
 * and Disconnect against a provider repository and a RenderIfDirty pass.
 */
using System;
using System.Collections.Generic;
using GalriRa.Overlays.Providers;

namespace GalriRa.Overlays.Layout
{
    public interface IOverlayLayoutContainer :
        IEnumerable<IRenderedOverlay>,
        IDisposable
    {
        void Add(IRenderedOverlay overlay);
        void AddAll(IEnumerable<IRenderedOverlay> overlays);

        bool Contains(IRenderedOverlay overlay);
        void Clear();
        int Count { get; }

        IRenderedOverlay this[int index] { get; set; }
        
        void Connect(IOverlayDataProviderRepository providerRepository);
        void Disconnect();

        void RenderIfDirty();
    }
}
