/*
 * Backs each overlay's bitmap with a managed byte array that is pinned, so the bitmap can wrap its
 * raw address. AllocateBuffers releases any previous pin and protected bitmap, allocates a new
 * array, pins it, wraps it as a BGRA bitmap, and publishes it through ProtectedBitmap. Dispose
 * frees the pin once, after base disposal.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using Autofac;
using Autofac.Core;
using Autofac.Util;
using Qualefen.Extensions;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GalriRa.Overlays.Windows.Layout
{
    public class WindowsRenderedOverlay<TOverlay> : RenderedOverlayBase<TOverlay>, IWindowsRenderedOverlay
        where TOverlay : class, IOverlay
    {
        /// <summary>
        /// Four bytes per pixel, matching the 8-bit BGRA encoding the bitmap is created with.
        /// </summary>
        private const int s_bpp = 4;

        private readonly DisposableProtectedResourceFactory<IBitmap> m_disposableProtectedResourceFactory;
        private readonly BitmapFromBufferFactory m_bitmapFactory;

        private IBitmap? m_bitmap;
        private bool m_isDisposed;
        /// <summary>
        /// Pinned handle on PixelBuffer. It must stay allocated for as long as m_bitmap holds the
        /// array's address.
        /// </summary>
        private GCHandle m_bufferHandle;

        public WindowsRenderedOverlay(
            TOverlay overlay,
            IOverlayLayoutProperties layoutProps,
            IOverlayRenderer<TOverlay> renderer,
            Func<ISemaphoreSlim> semaphoreFactory,
            BitmapFromBufferFactory bitmapFactory,
            DisposableProtectedResourceFactory<IBitmap> disposableProtectedResourceFactory)
            : base(overlay, layoutProps, renderer, semaphoreFactory)
        {
            m_bitmapFactory = bitmapFactory.ThrowIfNull(nameof(bitmapFactory));
            m_disposableProtectedResourceFactory = disposableProtectedResourceFactory.ThrowIfNull(nameof(disposableProtectedResourceFactory));
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The flag makes the handle free happen only once, even if Dispose is called
            // repeatedly.
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                if (m_bufferHandle.IsAllocated)
                {
                    m_bufferHandle.Free();
                }
            }
        }

        #region IWindowsRenderedOverlay Implementation

        public IReadOnlyList<byte> PixelBuffer { get; private set; }

        #endregion IWindowsRenderedOverlay Implementation

        protected override void AllocateBuffers(Size containerDims)
        {
            // The old pin is released before reallocating, so the previous array can be collected.
            // Without this, each resize would leak a pinned array.
            if (m_bufferHandle.IsAllocated)
            {
                m_bufferHandle.Free();
            }

            ProtectedBitmap?.Dispose();

            // Example: a 100×50 overlay needs 100 × 50 × 4 = 20,000 bytes.
            PixelBuffer = new byte[Width * Height * s_bpp];

            // Pinning stops the GC from moving the array while native code writes through its
            // address.
            m_bufferHandle = GCHandle.Alloc(PixelBuffer, GCHandleType.Pinned);
            m_bitmap = m_bitmapFactory(Width, Height, ColorEncoding.BGRA8888, m_bufferHandle.AddrOfPinnedObject());
            ProtectedBitmap = m_disposableProtectedResourceFactory(m_bitmap);
        }
    }

    public interface IWindowsRenderedOverlay : IRenderedOverlay, IDisposable
    {
        IReadOnlyList<byte> PixelBuffer { get; }
    }
}
