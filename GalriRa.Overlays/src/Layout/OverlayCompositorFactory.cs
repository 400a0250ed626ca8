/*
 * Delegate that builds a compositor for a given layout container and surface type.
 */
namespace GalriRa.Overlays.Layout
{
    public delegate IOverlayCompositor<TSurface> OverlayCompositorFactory<TSurface>(
        IOverlayLayoutContainer container);
}
