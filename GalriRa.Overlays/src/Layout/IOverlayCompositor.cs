/*
 * Composes rendered overlays onto a surface of type TSurface, with flags for composing all and for
 * clearing the surface first, plus a dirty re-render pass and resizing.
 */
using System.Drawing;
using System.Threading;
using GalriRa.Drawing;

namespace GalriRa.Overlays.Layout
{
    public interface IOverlayCompositor<TSurface>
    {
        void Compose(
            TSurface surface,
            bool composeAll = false,
            bool clearSurface = true,
            CancellationToken cancellationToken = default);
        void RenderOverlaysIfDirty();
        void UpdateDimensions(Size dimensions);
    }
}
