/*
 * Registers group layouts under group tags and returns a layout container for a given group tag.
 */
using GalriRa.Tags.Overlays.Schema;

namespace GalriRa.Overlays.Layout
{
    public interface IOverlayLayoutRepository
    {
        void Register(IOverlayGroupLayout groupLayout, OverlayGroupTag groupTag);

        IOverlayLayoutContainer GetContainer(OverlayGroupTag groupTag);
    }
}
