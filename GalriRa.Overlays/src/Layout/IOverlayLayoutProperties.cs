/*
 * Holds an overlay's bounds; RenderedOverlayBase multiplies their width and height by the
 * container size.
 */
using System.Drawing;

namespace GalriRa.Overlays.Layout
{
    public interface IOverlayLayoutProperties
    {
        RectangleF Bounds { get; set; }
    }
}
