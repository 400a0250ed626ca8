/*
 * Creates rendered overlays for a typed overlay and its layout properties, either without or with
 * an explicit renderer key.
 */
namespace GalriRa.Overlays.Layout
{
    public interface IRenderedOverlayFactory
    {
        IRenderedOverlay<TOverlay> Create<TOverlay>(
            TOverlay overlay,
            IOverlayLayoutProperties layoutProps)
            where TOverlay : class, IOverlay;

        IRenderedOverlay<TOverlay> CreateFromKeyed<TOverlay>(
            TOverlay overlay,
            IOverlayLayoutProperties layoutProps,
            object rendererKey)
            where TOverlay : class, IOverlay;
    }
}
