/*
 * Delegate creating a polyline from a path, colour and width. The layer defaults to Default, the
 * border width to 0 and the border colour to null.
 */
using GalriRa.Geo.Geodetics;
using System.Collections.Generic;
using System.Drawing;

namespace GalriRa.UI.Maps
{
    public delegate IPolyline PolylineFactory(
        IEnumerable<IGpsPoint2D> path,
        Color color,
        int width,
        RenderingLayer layer = RenderingLayer.Default,
        int borderWidth = 0,
        Color? borderColor = default(Color?));
}
