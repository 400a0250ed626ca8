using System;
using System.Collections.Generic;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Common.Overlays
{
    /// <summary>
    /// Base class for a composite <see cref="IOverlay" /> type that comprises 
    /// multiple <see cref="IOverlay" /> instances.
    /// </summary>
    public abstract class CompositeOverlayBase : IOverlay
    {
        /// <summary>
        /// Holds the child overlays; every event, connect and disconnect is forwarded to each of
        /// them in list order.
        /// </summary>
        private readonly IList<IOverlay> m_overlays;

        /// <inheritdoc />
        public bool ClearCanvasOnRender { get; set; } = true;

        /// <summary>
        /// Initialises a new instance of the <see cref="CompositeOverlayBase" /> class.
        /// </summary>
        /// <param name="overlays">
        /// The list of <see cref="IOverlay" />s that comprise 
        /// this <see cref="IOverlay" />'s functionality.
        /// </param>
        /// <param name="tag">See: <see cref="Tag"/>.</param>
        protected CompositeOverlayBase([ValidatedNotNull] IList<IOverlay> overlays, OverlayTag tag)
        {
            // The list is kept as given, not copied, so later changes to it affect forwarding.
            m_overlays = overlays.ThrowIfNull();

            Tag = tag;

            foreach (var overlay in m_overlays)
            {
                overlay.ThrowIfNull();
                // Children must not clear the canvas, or each child would erase what the earlier
                // ones drew.
                overlay.ClearCanvasOnRender = false; // Let the composite do the clearing instead.
            }
        }

        /// <summary>
        /// Gets the list of <see cref="IOverlay" />s that comprise 
        /// this <see cref="IOverlay" />'s functionality.
        /// </summary>
        protected IList<IOverlay> Overlays => m_overlays;

        /// <inheritdoc />
        public OverlayTag Tag { get; }

        /// <inheritdoc />
        public event EventHandler Updated
        {
            // Subscribing attaches the handler to every child, so one logical update can raise the
            // handler several times, once per child.
            add
            {
                foreach (var overlay in m_overlays)
                {
                    overlay.Updated += value;
                }
            }
            // Removal must mirror add exactly, detaching from each child, or handlers stay
            // attached to the children.
            remove
            {
                foreach (var overlay in m_overlays)
                {
                    overlay.Updated -= value;
                }
            }
        }

        /// <inheritdoc />
        public virtual void Connect(IOverlayDataProviderRepository providerRepository)
        {
            foreach (var overlay in m_overlays)
            {
                overlay.Connect(providerRepository);
            }
        }

        /// <inheritdoc />
        public virtual void Disconnect()
        {
            foreach (var overlay in m_overlays)
            {
                overlay.Disconnect();
            }
        }
    }
}
