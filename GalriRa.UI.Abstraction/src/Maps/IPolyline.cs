/*
 * Styled map line: a GPS path, colour, width and rendering layer, plus a border with its own
 * width, a nullable colour, and HasBorder.
 */
using GalriRa.Geo.Geodetics;
using System.Collections.Generic;
using System.Drawing;

namespace GalriRa.UI.Maps
{
    public interface IPolyline
    {
        IEnumerable<IGpsPoint2D> Path { get; }

        Color Color { get; }

        int Width { get; }

        RenderingLayer Layer { get; }

        int BorderWidth { get; }

        Color? BorderColor { get; }

        bool HasBorder { get; }
    }
}
