/*
 * Builds Windows rendered overlays: it resolves a renderer for the overlay type from the Autofac
 * lifetime scope, either by type or by key. It then hands that renderer to a new
 * WindowsRenderedOverlay, together with the semaphore, bitmap and protected-resource factories it
 * was given. Both public entry points funnel into one private Create that does the null checks.
 */
using System;
using Autofac;
using Qualefen.Extensions;
using Qualefen.Threading;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using Autofac.Features.Indexed;

namespace GalriRa.Overlays.Windows.Layout
{
    public class RenderedOverlayFactory : IRenderedOverlayFactory
    {
        #region Fields

        /// <summary>
        /// Renderers come from this scope. Because the factory is registered per lifetime scope,
        /// each scope resolves renderers from its own registrations.
        /// </summary>
        private readonly ILifetimeScope m_scope;
        private readonly Func<ISemaphoreSlim> m_semaphoreSlimFactory;
        private readonly BitmapFromBufferFactory m_bitmapFactory;
        private readonly DisposableProtectedResourceFactory<IBitmap> m_disposableProtectedResourceFactory;

        #endregion Fields

        #region Constructors
        
        public RenderedOverlayFactory(
            ILifetimeScope scope,
            Func<ISemaphoreSlim> semaphoreSlimFactory,
            BitmapFromBufferFactory bitmapFactory,
            DisposableProtectedResourceFactory<IBitmap> disposableProtectedResourceFactory)
        {
            m_scope = scope.ThrowIfNull(nameof(scope));
            m_semaphoreSlimFactory = semaphoreSlimFactory.ThrowIfNull(nameof(semaphoreSlimFactory));
            m_bitmapFactory = bitmapFactory.ThrowIfNull(nameof(bitmapFactory));
            m_disposableProtectedResourceFactory = disposableProtectedResourceFactory.ThrowIfNull(nameof(disposableProtectedResourceFactory));
        }

        #endregion Constructors

        #region IRenderedOverlayFactory Implementation

        public IRenderedOverlay<TOverlay> Create<TOverlay>(TOverlay overlay, IOverlayLayoutProperties layoutProps)
            where TOverlay : class, IOverlay
        {
            // Autofac throws here if no renderer is registered for the exact closed type
            // IOverlayRenderer<TOverlay>.
            var renderer = m_scope.Resolve<IOverlayRenderer<TOverlay>>();

            return Create(overlay, layoutProps, renderer);
        }

        public IRenderedOverlay<TOverlay> CreateFromKeyed<TOverlay>(TOverlay overlay, IOverlayLayoutProperties layoutProps, object rendererKey)
            where TOverlay : class, IOverlay
        {
            // Only the key is checked before resolution. A null overlay or layout is caught later,
            // after the renderer has already been resolved.
            rendererKey.ThrowIfNull(nameof(rendererKey));

            var renderer = m_scope.ResolveKeyed<IOverlayRenderer<TOverlay>>(rendererKey);

            return Create(overlay, layoutProps, renderer);
        }

        #endregion IRenderedOverlayFactory Implementation

        #region Private Methods

        private WindowsRenderedOverlay<TOverlay> Create<TOverlay>(TOverlay overlay, IOverlayLayoutProperties layoutProps, IOverlayRenderer<TOverlay> renderer)
            where TOverlay : class, IOverlay
        {
            // These checks run after resolution in both public paths, so an unregistered renderer
            // fails first, even when the overlay is also null.
            overlay.ThrowIfNull(nameof(overlay));
            layoutProps.ThrowIfNull(nameof(layoutProps));
            renderer.ThrowIfNull(nameof(renderer));
            
            // Every overlay gets the same factory instances, but the semaphore factory is passed
            // on rather than invoked, so each overlay can create its own semaphores.
            return new WindowsRenderedOverlay<TOverlay>(
                overlay,
                layoutProps,
                renderer,
                m_semaphoreSlimFactory,
                m_bitmapFactory,
                m_disposableProtectedResourceFactory);
        }

        #endregion Private Methods
    }
}
