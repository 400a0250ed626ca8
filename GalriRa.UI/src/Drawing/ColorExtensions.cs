/*
 * Converts colours both ways between System.Drawing.Color and the MAUI Color, carrying the red,
 * green, blue and alpha channels across.
 */
using Qualefen.Extensions;

using Microsoft.Maui.Graphics;

using QtColor = System.Drawing.Color;

namespace GalriRa.UI.Drawing;
public static class ColorExtensions
{
    public static Color ConvertToMauiColor(this QtColor color)
    {
        var mauiColor = Color.FromRgba(color.R, color.G, color.B, color.A);
        return mauiColor;
    }

    public static QtColor ConvertToSystemColor(this Color color)
    {
        color.ThrowIfNull();

        // ToRgba gives the channels in RGBA order, but FromArgb takes alpha first, so the order is
        // reshuffled here.
        color.ToRgba(out var red, out var green, out var blue, out var alpha);
        var tagsColor = QtColor.FromArgb(alpha, red, green, blue);
        return tagsColor;
    }
}
