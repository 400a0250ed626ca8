using System.Drawing;

namespace GalriRa.Overlays.Layout
{
    /// <summary>
    /// Placement of an overlay as fractions of its container (0 to 1 on each axis).
    /// </summary>
    public class OverlayLayoutProperties : IOverlayLayoutProperties
    {
        public OverlayLayoutProperties(RectangleF bounds)
        {
            Bounds = bounds;
        }

        public RectangleF Bounds { get; set; }
    }
}
