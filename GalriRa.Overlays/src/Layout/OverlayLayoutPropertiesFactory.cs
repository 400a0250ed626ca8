/*
 * Delegate that creates layout properties from a bounds rectangle.
 */
using System.Drawing;

namespace GalriRa.Overlays.Layout
{
    public delegate IOverlayLayoutProperties OverlayLayoutPropertiesFactory(
        RectangleF bounds);
}
