/*
 * Marker image source with horizontal and vertical anchor values.
 */
namespace GalriRa.UI.Maps
{
    public interface IMarkerImage
    {
        string Source { get; }

        float AnchorHorizontal { get; }

        float AnchorVertical { get; }
    }
}
