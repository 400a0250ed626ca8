/*
 * Draws an overlay onto a canvas; the generic form adds a typed overload for one overlay type.
 */
using GalriRa.Drawing;

namespace GalriRa.Overlays.Layout
{
    public interface IOverlayRenderer
    {
        void Render(IOverlay overlay, ICanvas canvas);
    }

    public interface IOverlayRenderer<TOverlay> :
        IOverlayRenderer
        where TOverlay : IOverlay
    {
        void Render(TOverlay overlay, ICanvas canvas);
    }
}
