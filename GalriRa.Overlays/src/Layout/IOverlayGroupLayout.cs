/*
 * Pairs an overlay group tag with creation of a layout container.
 */
using GalriRa.Tags.Overlays.Schema;

namespace GalriRa.Overlays.Layout
{
    public interface IOverlayGroupLayout
    {
        OverlayGroupTag Tag { get; }

        IOverlayLayoutContainer CreateContainer();
    }
}
