/*
 * Holds one overlay's rendered bitmap and redraws it only when needed: the overlay's Updated event
 * sets a dirty flag, and RenderIfDirty later renders into the bitmap under a semaphore that also
 * guards buffer allocation. Initialize computes the pixel size, lets the subclass allocate the
 * bitmap, then forces a first render. Dispose unsubscribes from the overlay and releases the owned
 * bitmap.
 */
using GalriRa.Drawing;
using Qualefen.Extensions;
using Qualefen.Threading;
using System;
using System.Drawing;
using System.Threading;
using Autofac;
using Autofac.Features.OwnedInstances;

namespace GalriRa.Overlays.Layout
{
    public abstract class RenderedOverlayBase<TOverlay> :
        IRenderedOverlay<TOverlay>
        where TOverlay : class, IOverlay
    {
        /// <summary>
        /// Set only by Dispose(true); the render path checks it so a disposed instance skips
        /// drawing.
        /// </summary>
        private bool m_isDisposed;
        private long m_renderCount;
        /// <summary>
        /// Volatile so IsDirty and the public RenderIfDirty can read it without taking the
        /// semaphore.
        /// </summary>
        private volatile bool m_isDirty;

        /// <summary>
        /// Entered around allocation, the Bitmap getter and rendering, so these three never overlap
        /// one another.
        /// </summary>
        private readonly ISemaphoreSlim m_allocateSemaphore;

        /// <summary>
        /// Null until a subclass assigns it; while null, rendering is skipped and the dirty flag
        /// stays set.
        /// </summary>
        protected Owned<IDisposableProtectedResource<IBitmap>> ProtectedBitmap
        {
            get;
            set;
        }

        protected RenderedOverlayBase(
            TOverlay overlay,
            IOverlayLayoutProperties layoutProps,
            IOverlayRenderer<TOverlay> renderer,
            Func<ISemaphoreSlim> semaphoreFactory)
        {
            Overlay = overlay.ThrowIfNull(nameof(overlay));
            LayoutProperties = layoutProps.ThrowIfNull(nameof(layoutProps));
            Renderer = renderer.ThrowIfNull(nameof(renderer));
            m_allocateSemaphore = semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory)).Invoke();

            // Subscribed for the object's lifetime and removed again in Dispose.
            Overlay.Updated += Overlay_Updated;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed)
            {
                if (disposing)
                {
                    m_isDisposed = true;
                    Overlay.Updated -= Overlay_Updated;
                    ProtectedBitmap?.Dispose();
                    ProtectedBitmap = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        private void Overlay_Updated(object sender, EventArgs e)
        {
            m_isDirty = true;
        }

        protected abstract void AllocateBuffers(Size containerDims);

        public TOverlay Overlay { get; }
        public IOverlayRenderer<TOverlay> Renderer { get; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public IOverlayLayoutProperties LayoutProperties { get; }

        IOverlay IRenderedOverlay.Overlay => Overlay;
        IOverlayRenderer IRenderedOverlay.Renderer => Renderer;

        public IDisposableProtectedResource<IBitmap> Bitmap
        {
            get
            {
                using var semaphoreGuard = m_allocateSemaphore.Enter();
                return ProtectedBitmap?.Value;
            }
        }

        public long RenderCount => m_renderCount;
        public bool IsDirty => m_isDirty;

        public void Initialize(Size containerDims)
        {
            using (var semaphoreGuard = m_allocateSemaphore.Enter())
            {
                // Bounds act as fractions of the container: a 1920x1080 container with bounds 0.25
                // by 0.1 gives 480 by 108, with the cast truncating any fraction.
                Width = (int)(containerDims.Width * LayoutProperties.Bounds.Width);
                Height = (int)(containerDims.Height * LayoutProperties.Bounds.Height);

                AllocateBuffers(containerDims);
            }
            
            // Runs after the using block because RenderIfDirty enters the same semaphore; force
            // makes it draw even if nothing marked the overlay dirty.
            RenderIfDirty(force: true);
        }

        public void RenderIfDirty()
        {
            // Unlocked early exit so clean overlays cost no semaphore entry; the flag is checked
            // again under the semaphore.
            if (!m_isDirty)
                return;

            RenderIfDirty(force: false);
        }

        private void RenderIfDirty(bool force)
        {
            using var semaphoreGuard = m_allocateSemaphore.Enter();

            if (force || m_isDirty)
            {
                // Disposal is tested both before and after taking the write lock, since Dispose
                // does not enter the semaphore and can run in between.
                if (ProtectedBitmap?.Value is IDisposableProtectedResource<IBitmap> resource && !m_isDisposed)
                {
                    using var resourceLock = resource.GetForWriting();
                    if (resourceLock.Resource is IBitmap overlayBitmap && !m_isDisposed)
                    {
                        using ICanvas canvas = overlayBitmap.CreateCanvas();
                        
                        // The counter rises and the flag clears before drawing, so an Updated
                        // raised during Render marks the overlay dirty again for the next pass.
                        System.Threading.Interlocked.Increment(ref m_renderCount);
                        m_isDirty = false;

                        Renderer.Render(Overlay, canvas);
                    }
                }
            }
        }
    }
}
