using System;
using System.Drawing;
using GalriRa.Drawing;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.Overlays.Layout
{
    /// <summary>
    /// Preview compositor: draws each overlay's bitmap onto a canvas at its fractional position.
    /// With clearSurface the overlay's area is cleared first, so a canvas that keeps its pixels
    /// between paints shows no trace of the previous frame. A video frame surface needs
    /// clearSurface false, or the video under each overlay is erased.
    /// </summary>
    public sealed class OverlayCompositor : OverlayCompositorBase<ICanvas>
    {
        public OverlayCompositor(IOverlayLayoutContainer container, Func<ISemaphoreSlim> semaphoreFactory, ILogger logger) : base(container, semaphoreFactory, logger)
        {
        }

        protected override void Compose(ICanvas surface, IRenderedOverlay overlay, Size dimensions, bool clearSurface)
        {
            var overlayBounds = overlay.LayoutProperties.Bounds;

            // Bounds are fractions of the surface: X 0.25 on a 1920-wide surface gives x 480.
            var destination = new Point(
                (int)(overlayBounds.X * dimensions.Width),
                (int)(overlayBounds.Y * dimensions.Height));

            if (clearSurface)
            {
                var saveCount = surface.Save();
                surface.ClipRect(new RectangleF(destination, new SizeF(overlay.Width, overlay.Height)));
                surface.Clear(Color.Transparent);
                surface.RestoreToCount(saveCount);
            }

            if (overlay.Bitmap is { } bitmap)
            {
                using var handle = bitmap.GetForReading();
                handle.Resource?.DrawToCanvas(surface, destination);
            }
        }
    }
}
