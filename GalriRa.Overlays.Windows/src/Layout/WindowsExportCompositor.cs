/*
 * Draws each rendered overlay's bitmap onto the export canvas at a position taken from its layout
 * bounds. The clearSurface flag is ignored, so whatever is already on the canvas stays beneath the
 * overlay.
 */
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using System;
using GalriRa.Overlays.Exceptions;
using System.Drawing;

namespace GalriRa.Overlays.Windows.Layout
{
    public sealed class WindowsExportCompositor : OverlayCompositorBase<ICanvas>
    {
        public WindowsExportCompositor(IOverlayLayoutContainer container, Func<ISemaphoreSlim> semaphoreFactory, ILogger logger) : base(container, semaphoreFactory, logger)
        {
        }

        protected override void Compose(ICanvas surface, [ValidatedNotNull] IRenderedOverlay overlay, Size dimensions, bool clearSurface)
        {
            var overlayBounds = overlay.LayoutProperties.Bounds;

            // An overlay that has not produced a bitmap yet is skipped silently.
            if (overlay.Bitmap is not null)
            {
                // The read access is held until the end of the block, which covers the draw.
                using var visitor = overlay.Bitmap.GetForReading();
                
                // Bounds are scaled by the frame size, then truncated. For example, X 0.25 on a
                // 1920-wide frame gives 480, and 0.3337 × 1080 gives 360.
                var destination = new System.Drawing.Point(
                    (int)(overlayBounds.X * dimensions.Width),
                    (int)(overlayBounds.Y * dimensions.Height));

                visitor.Resource.DrawToCanvas(surface, destination);
            }
        }
    }
}
