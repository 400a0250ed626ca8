/*
 * Holds rendered overlays in a list and forwards connect, disconnect and render calls to each of
 * them in list order. The indexer setter, Add and AddAll reject null items through ThrowIfNull.
 * Clear disposes every held overlay before it empties the list, and Dispose runs Clear once,
 * guarded by a flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalriRa.Overlays.Providers;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Layout
{
    /// <summary>
    /// Ordered list of rendered overlays. It owns them: Clear and Dispose dispose them.
    /// </summary>
    public class OverlayLayoutContainer : IOverlayLayoutContainer
    {
        private readonly List<IRenderedOverlay> m_overlays = new();
        /// <summary>
        /// Lets Dispose run Clear only once, so a second Dispose call does nothing.
        /// </summary>
        private bool m_isDisposed;

        public int Count => m_overlays.Count;

        public IRenderedOverlay this[int index]
        {
            get => m_overlays[index];
            // Replacing an item does not dispose the overlay that was there before.
            set => m_overlays[index] = value.ThrowIfNull(nameof(value));
        }

        public void Add(IRenderedOverlay overlay) => m_overlays.Add(overlay.ThrowIfNull(nameof(overlay)));

        public void AddAll(IEnumerable<IRenderedOverlay> overlays)
        {
            // A null element inside the sequence throws on its own Add, and the elements before it
            // stay added.
            foreach (var overlay in overlays.ThrowIfNull(nameof(overlays)))
                Add(overlay);
        }

        public bool Contains(IRenderedOverlay overlay) => m_overlays.Contains(overlay);

        public void Clear()
        {
            // The overlays are disposed before the list is emptied, so a caller must not keep
            // using overlays it handed to this container.
            foreach (var overlay in m_overlays)
                overlay.Dispose();

            m_overlays.Clear();
        }

        public void Connect(IOverlayDataProviderRepository providerRepository)
        {
            providerRepository.ThrowIfNull(nameof(providerRepository));

            // The call goes to each item's inner Overlay, not to the rendered wrapper, and every
            // item gets the same repository.
            foreach (var overlay in m_overlays)
                overlay.Overlay.Connect(providerRepository);
        }

        public void Disconnect()
        {
            foreach (var overlay in m_overlays)
                overlay.Overlay.Disconnect();
        }

        public void RenderIfDirty()
        {
            foreach (var overlay in m_overlays)
                overlay.RenderIfDirty();
        }

        public IEnumerator<IRenderedOverlay> GetEnumerator() => m_overlays.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            if (!m_isDisposed)
            {
                m_isDisposed = true;
                Clear();
            }
        }
    }
}
