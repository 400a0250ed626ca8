using System;
using System.Drawing;
using System.Threading;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.Overlays.Layout
{
    /// <summary>
    /// Composes a container's rendered overlays onto a surface of the given dimensions. The
    /// dimensions, the overlays' buffers and their rendering are used under one semaphore, so a
    /// resize never runs during a render or a composition.
    /// </summary>
    public abstract class OverlayCompositorBase<TSurface> : IOverlayCompositor<TSurface>
    {
        private readonly IOverlayLayoutContainer m_container;
        private readonly ISemaphoreSlim m_semaphore;
        private readonly ILogger m_logger;
        private Size m_dimensions = Size.Empty;

        protected OverlayCompositorBase(IOverlayLayoutContainer container, Func<ISemaphoreSlim> semaphoreFactory, ILogger logger)
        {
            m_container = container.ThrowIfNull(nameof(container));
            m_semaphore = semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory)).Invoke();
            m_logger = logger.ThrowIfNull(nameof(logger));
        }

        /// <summary>
        /// Draws one overlay's bitmap onto the surface; dimensions are the surface's, in pixels.
        /// </summary>
        protected abstract void Compose(TSurface surface, IRenderedOverlay overlay, Size dimensions, bool clearSurface);

        /// <summary>
        /// Nothing is composed before the first UpdateDimensions. Overlays never rendered yet are
        /// skipped unless composeAll is set.
        /// </summary>
        public void Compose(TSurface surface, bool composeAll = false, bool clearSurface = true, CancellationToken cancellationToken = default)
        {
            using var guard = m_semaphore.Enter(cancellationToken);

            if (m_dimensions.IsEmpty)
                return;

            foreach (var overlay in m_container)
            {
                if (cancellationToken.IsCancellationRequested)
                    return;

                if (composeAll || overlay.RenderCount > 0)
                    Compose(surface, overlay, m_dimensions, clearSurface);
            }
        }

        public void RenderOverlaysIfDirty()
        {
            using var guard = m_semaphore.Enter();

            if (!m_dimensions.IsEmpty)
                m_container.RenderIfDirty();
        }

        /// <summary>
        /// Reallocates every overlay's buffer for the new surface size; each overlay is drawn
        /// again at once.
        /// </summary>
        public void UpdateDimensions(Size dimensions)
        {
            using var guard = m_semaphore.Enter();

            m_logger.Log(LogSeverity.Debug, $"Overlay surface dimensions: {dimensions.Width} x {dimensions.Height}");
            m_dimensions = dimensions;

            foreach (var overlay in m_container)
                overlay.Initialize(dimensions);
        }
    }
}
