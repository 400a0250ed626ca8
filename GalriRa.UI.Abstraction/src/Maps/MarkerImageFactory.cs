/*
 * Delegate creating a marker image from a source and two anchor values.
 */
namespace GalriRa.UI.Maps
{
    public delegate IMarkerImage MarkerImageFactory(
        string source,
        float anchorHorizontal,
        float anchorVertical);
}
