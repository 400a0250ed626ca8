/*
 * Base renderer that checks its arguments, optionally clears the canvas, then hands drawing to the
 * subclass; the untyped overload routes to the typed one.
 */
using System.Drawing;
using GalriRa.Drawing;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Layout
{
    public abstract class OverlayRendererBase<TOverlay> :
        IOverlayRenderer<TOverlay>
        where TOverlay : class, IOverlay
    {
        protected abstract void RenderOverlay(TOverlay overlay, ICanvas canvas);

        public void Render(TOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            // When ClearCanvasOnRender is true the canvas is wiped with Color.Empty first; when
            // false, RenderOverlay draws over whatever pixels are already there.
            if (overlay.ClearCanvasOnRender)
                canvas.Clear(Color.Empty);

            RenderOverlay(overlay, canvas);
        }

        public void Render(IOverlay overlay, ICanvas canvas)
        {
            // A null overlay also fails this type test, so it gets NotSupportedException rather
            // than reaching the null check.
            if (overlay is TOverlay typedOverlay)
                Render(typedOverlay, canvas);
            else
                throw new System.NotSupportedException(
                    $"This renderer cannot be used to render overlays of this type.");
        }
    }
}
